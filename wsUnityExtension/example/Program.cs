/*
 * Walks through the three singleton kinds. It reads each Instance twice and prints whether it was
 * found and was the same both times. It then sends the quit and destroy messages an engine would
 * send and prints what Instance gives afterwards.
 */
using System;
using UnityEngine;

namespace wsUnityExtension.Example
{
    public class GameSettings : wsSingleton<GameSettings>
    {
        protected override void OnCreateInstance()
        {
            Console.WriteLine("GameSettings created");
        }
    }

    public class SoundManager : wsMonoSingleton<SoundManager>
    {
        protected override void OnCreateInstance()
        {
            Console.WriteLine("SoundManager created on " + gameObject.name);
        }
    }

    public class HudRoot : wsMonoGlobal<HudRoot>
    {
    }

    // 엔진 역할: 씬에 HudRoot를 두고, 종료 메시지를 보낸다.
    public static class Program
    {
        static void Show(string name, object first, object second)
        {
            Console.WriteLine(name + ".Instance: " + (first == null ? "null" : "found") + ", twice the same: " + ReferenceEquals(first, second));
        }

        public static void Main()
        {
            // HudRoot is a wsMonoGlobal, so it has to be in the scene before HudRoot.Instance is
            // read, because it is not made on demand.
            new GameObject("HudRoot").AddComponent<HudRoot>();

            Show("GameSettings", GameSettings.Instance, GameSettings.Instance);
            Show("SoundManager", SoundManager.Instance, SoundManager.Instance);
            Show("HudRoot", HudRoot.Instance, HudRoot.Instance);

            SoundManager sound = SoundManager.Instance;
            HudRoot hud = HudRoot.Instance;
            // Quit comes first and destroy second, in the order the engine sends them; the tests
            // expect Instance to be null for both kinds after this.
            sound.OnApplicationQuit();
            hud.OnApplicationQuit();
            sound.OnDestroy();
            hud.OnDestroy();
            Console.WriteLine("after quit:");
            Show("SoundManager", SoundManager.Instance, SoundManager.Instance);
            Show("HudRoot", HudRoot.Instance, HudRoot.Instance);
        }
    }
}
