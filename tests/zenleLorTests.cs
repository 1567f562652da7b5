/*
 * Checks wsDrawNumber, which draws a number as glyph copies placed along x under one child named
 * number, and the digit helpers of wsDrawNumberUtils. Drawer fills the ten digit fields num0 to
 * num9 through reflection and also sets the symbol prefabs, naming each after its glyph. Drawn can
 * therefore read a drawing back as name@x pairs.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace zenleLor.Tests
{
    [Collection("Statics")]
    public class zenleLorTests
    {
        static wsDrawNumber Drawer()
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
            return drawer;
        }

        static Transform Number(wsDrawNumber drawer)
        {
            Assert.Equal(1, drawer.transform.childCount);
            Transform number = drawer.transform.GetChild(0);
            Assert.Equal("number", number.gameObject.name);
            Assert.True(number.gameObject.activeSelf);
            return number;
        }

        static string Drawn(wsDrawNumber drawer)
        {
            Transform number = Number(drawer);
            return string.Join(" ", Enumerable.Range(0, number.childCount).Select(i => number.GetChild(i).gameObject.name + "@" + number.GetChild(i).position.x));
        }

        [Fact]
        public void StartDrawsTheInitNumberWithDollarAndCommas()
        {
            wsDrawNumber drawer = Drawer();
            drawer.initNumber = 1234.5;
            drawer.showDollar = true;
            drawer.showComma = true;
            // Start is not public, so the test invokes it through reflection the way the engine
            // would.
            typeof(wsDrawNumber).GetMethod("Start", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(drawer, null);
            // Neighbouring digits and the dollar sign sit 10 apart, and a comma or period sits 5
            // from each neighbour: $ at 0, 1 at 10, the comma at 15, 2 at 20.
            Assert.Equal("$@0 1@10 ,@15 2@20 3@30 4@40 .@45 5@50", Drawn(drawer));
        }

        [Fact]
        public void DrawNumberFixesDecimalsAddsMultiplyAndReplacesTheLastDrawing()
        {
            wsDrawNumber drawer = Drawer();
            drawer.DrawNumber(2.5, 2);
            // Two fixed decimals pad 2.5 to 2.50, and the second draw replaces the first, since
            // Number still finds only one child.
            Assert.Equal("2@0 .@5 5@10 0@20", Drawn(drawer));
            drawer.DrawNumber(3.05, 2);
            Assert.Equal("3@0 .@5 0@10 5@20", Drawn(drawer));

            drawer.showMultiply = true;
            drawer.DrawNumber(7);
            Assert.Equal("7@0 x@10", Drawn(drawer));
            // A fixed digit count of 0 keeps the decimals as they are, and the x follows the last
            // digit 10 further on.
            drawer.DrawNumber(3.05, 0);
            Assert.Equal("3@0 .@5 0@10 5@20 x@30", Drawn(drawer));
        }

        [Fact]
        public void AlignmentMovesTheNumberByItsLastGlyph()
        {
            wsDrawNumber drawer = Drawer();
            drawer.transform.position = new Vector3(100f, 0f, 0f);
            drawer.alignment = wsDrawNumber.Alignment.RIGHT;
            drawer.DrawNumber(12);
            // The last glyph sits at x 10, so RIGHT shifts the number left by 10 and CENTER by
            // half that, while LEFT leaves it at the drawer's 100.
            Assert.Equal(90f, Number(drawer).position.x);
            drawer.alignment = wsDrawNumber.Alignment.CENTER;
            drawer.DrawNumber(12);
            Assert.Equal(95f, Number(drawer).position.x);
            drawer.alignment = wsDrawNumber.Alignment.LEFT;
            drawer.DrawNumber(12);
            Assert.Equal(100f, Number(drawer).position.x);
        }

        [Fact]
        public void UtilsSplitNumbersIntoDigits()
        {
            Assert.Equal(1, wsDrawNumberUtils.GetDigit(0));
            Assert.Equal(4, wsDrawNumberUtils.GetDigit(1234));
            // GetDigit counts decimal digits: 1 for 0 and 11 for the long 12345678901.
            Assert.Equal(11, wsDrawNumberUtils.GetDigit(12345678901L));
            // GetNumByDigit counts places from the ones digit starting at 1, so place 2 of 1234 is
            // 3; places 0 and 5 are out of range and give -1.
            Assert.Equal(3, wsDrawNumberUtils.GetNumByDigit(1234, 2));
            Assert.Equal(-1, wsDrawNumberUtils.GetNumByDigit(1234, 5));
            Assert.Equal(-1, wsDrawNumberUtils.GetNumByDigit(1234, 0));
            Assert.Equal(9, wsDrawNumberUtils.GetNumByDigit(90000000000L, 11));
            // GetNumByOrder counts from the leftmost digit instead, so place 2 of 1234 is 2.
            Assert.Equal(2, wsDrawNumberUtils.GetNumByOrder(1234, 2));
            Assert.Equal(8, wsDrawNumberUtils.GetNumByOrder(12345678901L, 8));
            Assert.Equal(3, wsDrawNumberUtils.GetIntegerFromNumber(3.5f));
            Assert.Equal(3L, wsDrawNumberUtils.GetIntegerFromNumber(3.12));
            Assert.Equal(0.5f, wsDrawNumberUtils.GetDecimalFromNumber(3.5f));
            Assert.Equal(0.12, wsDrawNumberUtils.GetDecimalFromNumber(3.12), 6);
            // The fractional part comes back as the integer its decimals spell, 0.12 as 12, and a
            // whole number gives 0.
            Assert.Equal(12, wsDrawNumberUtils.ConvertDecimalToInteger(3.12f));
            Assert.Equal(12L, wsDrawNumberUtils.ConvertDecimalToInteger(3.12));
            Assert.Equal(0, wsDrawNumberUtils.ConvertDecimalToInteger(4f));
        }
    }
}
