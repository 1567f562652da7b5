/*
 * Checks the three singleton bases. wsSingleton makes one plain instance. wsMonoSingleton returns
 * a component already in the scene or makes a GameObject named after the type. wsMonoGlobal
 * returns only a component placed in the scene. A counter in OnCreateInstance shows that it runs
 * once.
 */
using UnityEngine;
using Xunit;

namespace wsUnityExtension.Tests
{
    [Collection("Statics")]
    public class wsUnityExtensionTests
    {
        public class Settings : wsSingleton<Settings>
        {
            public int created;

            protected override void OnCreateInstance()
            {
                created++;
            }
        }

        public class Made : wsMonoSingleton<Made>
        {
            public int created;

            protected override void OnCreateInstance()
            {
                created++;
            }
        }

        public class Placed : wsMonoSingleton<Placed>
        {
        }

        public class Global : wsMonoGlobal<Global>
        {
        }

        [Fact]
        public void wsSingletonCreatesOneInstance()
        {
            Settings settings = Settings.Instance;
            Assert.Same(settings, Settings.Instance);
            Assert.Equal(1, settings.created);
        }

        [Fact]
        public void wsMonoSingletonFindsOrMakesItsComponent()
        {
            Made made = Made.Instance;
            Assert.Same(made, Made.Instance);
            Assert.Equal(1, made.created);
            Assert.Equal(typeof(Made).ToString(), made.gameObject.name);
            Assert.Same(made, GameObject.FindObjectOfType(typeof(Made)));
            // After a quit the object leaves the scene, and OnDestroy then clears Instance for
            // good, with no new component made.
            made.OnApplicationQuit();
            Assert.Null(GameObject.FindObjectOfType(typeof(Made)));
            made.OnDestroy();
            Assert.Null(Made.Instance);

            Placed placed = new GameObject("placed").AddComponent<Placed>();
            Assert.Same(placed, Placed.Instance);
            Assert.Equal("placed", Placed.Instance.gameObject.name);
            // Without a quit, destroying the placed component lets the next Instance call make a
            // new one.
            GameObject.Destroy(placed.gameObject);
            placed.OnDestroy();
            Assert.NotNull(Placed.Instance);
            Assert.NotSame(placed, Placed.Instance);
        }

        [Fact]
        public void wsMonoGlobalKeepsThePlacedComponentUntilDestroyed()
        {
            // No Global is in the scene yet, and wsMonoGlobal is expected not to make one.
            Assert.Null(Global.Instance);
            Global placed = new GameObject("global").AddComponent<Global>();
            Assert.Same(placed, Global.Instance);
            placed.OnApplicationQuit();
            Assert.Null(GameObject.FindObjectOfType(typeof(Global)));
            // After a quit the object is gone from the scene, yet Instance still returns it until
            // OnDestroy.
            Assert.Same(placed, Global.Instance);
            placed.OnDestroy();
            Assert.Null(Global.Instance);
        }
    }
}
