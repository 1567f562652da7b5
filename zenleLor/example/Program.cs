/*
 * Sets up wsDrawNumber as a scene would, with one prefab per glyph named after it, and draws
 * 1234567.89 with two fixed decimals, a dollar sign and commas. The private Start is invoked
 * through reflection in place of the engine, and each drawn glyph's name and x position are
 * printed.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace zenleLor.Example
{
    // 엔진 역할: 숫자 프리팹을 만들고 wsDrawNumber의 Start를 호출한다.
    public static class Program
    {
        public static void Main()
        {
            wsDrawNumber drawer = new GameObject("drawer").AddComponent<wsDrawNumber>();
            for (int i = 0; i < 10; i++)
            {
                typeof(wsDrawNumber).GetField("num" + i).SetValue(drawer, new GameObject(i.ToString()));
            }
            drawer.comma = new GameObject(",");
            drawer.period = new GameObject(".");
            drawer.dollar = new GameObject("$");
            drawer.multiply = new GameObject("x");
            drawer.initNumber = 1234567.89;
            drawer.fixedDigit = 2;
            drawer.showDollar = true;
            drawer.showComma = true;

            typeof(wsDrawNumber).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(drawer, null);

            // The drawing sits under the drawer's only child.
            Transform number = drawer.transform.GetChild(0);
            for (int i = 0; i < number.childCount; i++)
            {
                Console.WriteLine(number.GetChild(i).gameObject.name + " at x " + number.GetChild(i).position.x);
            }
        }
    }
}
