using System.Reflection;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's own helper classes: the object pool, the contribution bubble it hands out, and the
    /// achievement trigger without Steam.
    /// </summary>
    public class OwnClassesTests
    {
        private static ObjectPooler NewPooler(params GameObject[] prefabs)
        {
            ObjectPooler pooler = null;
            UnityHost.Build(() =>
            {
                pooler = new GameObject("ObjectPooler").AddComponent<ObjectPooler>();
                pooler.objectsToPool = prefabs;
                pooler.amountToPool = 1;
            });
            return pooler;
        }

        [Fact]
        public void PoolerReusesAnInactiveObjectBeforeGrowing()
        {
            Engine.Fresh();
            var line = UnityHost.CreatePrefab("line", typeof(LineRenderer));
            var pooler = NewPooler(line);
            Assert.Same(pooler, ObjectPooler.SharedInstance);

            var first = pooler.GetPooledObject(ObjectPooler.ObjectType.FloatingText);
            Assert.NotNull(first.GetComponent<LineRenderer>());
            Assert.False(first.activeSelf);
            // Not taken yet (still inactive): asked again, the pool gives the same object.
            Assert.Same(first, pooler.GetPooledObject(0));

            first.SetActive(true);
            var second = pooler.GetPooledObject(0);
            Assert.NotSame(first, second);
            Assert.False(second.activeSelf);
            second.SetActive(true);

            // Both in use: handing the first back makes the pool give it again instead of growing.
            first.SetActive(false);
            Assert.Same(first, pooler.GetPooledObject(0));
            Assert.Equal(2, pooler.transform.childCount);
        }

        [Fact]
        public void UpdateManagerCallsARegisteredCallbackAtItsFrequencyOnly()
        {
            Engine.Fresh();
            new GameObject("UpdateManager").AddComponent<UpdateManager>();
            var calls = 0;
            System.Action count = () => calls++;
            // The first registration, and nothing registered for the other frequencies.
            UpdateManager.Register(UpdateManager.UpdateFrequency.Every2Frame, count);
            for (int i = 0; i < 8; i++) UnityHost.Frame();
            UpdateManager.Unregister(UpdateManager.UpdateFrequency.Every2Frame, count);
            Assert.Equal(4, calls);
        }

        [Fact]
        public void EmployeeBubbleFromPoolOneAddsItsAmountToTheTaskWhenItLands()
        {
            Engine.Fresh();
            var bubblePrefab = UnityHost.CreatePrefab("ContributeBubble");
            var bubbleUI = bubblePrefab.AddComponent<ContributeBubbleUI>();
            bubbleUI.bubble = bubblePrefab.AddComponent<Image>();
            bubbleUI.button = bubblePrefab.AddComponent<Button>();
            var text = new GameObject("text");
            text.transform.SetParent(bubblePrefab.transform);
            bubbleUI.contributeText = text.AddComponent<TextMeshProUGUI>();

            EmployeeWorkUI workUI = null;
            UnityHost.Build(() =>
            {
                var cam = new GameObject("Main Camera");
                cam.tag = "MainCamera";
                cam.AddComponent<Camera>();
                var canvas = new GameObject("Canvas", typeof(RectTransform));
                canvas.AddComponent<Canvas>();
                canvas.AddComponent<CanvasManager>();
                var sound = new GameObject("SoundEffectsManager").AddComponent<SoundEffectsManager>();
                sound.source = sound.gameObject.AddComponent<AudioSource>();
                var palette = new GameObject("ColorPalette").AddComponent<ColorPalette>();
                palette.colorsByScoreType = new[] { Color.red, Color.green, Color.blue, Color.white, Color.black, Color.gray };
                // Only its (empty) list of phone rows is read; its Start needs the task and sales managers.
                new GameObject("PhoneListUI").AddComponent<PhoneListUI>().enabled = false;
                new GameObject("ObjectPooler").AddComponent<ObjectPooler>().objectsToPool =
                    new[] { UnityHost.CreatePrefab("line", typeof(LineRenderer)), bubblePrefab };

                var employee = new GameObject("Employee").AddComponent<Employee>();
                employee.enabled = false;
                workUI = new GameObject("EmployeeWorkUI").AddComponent<EmployeeWorkUI>();
                workUI.employee = employee;
                // Its Start and Update watch the employee's desk; only the contribution handler is used here.
                workUI.enabled = false;
            });

            var phone = new PhoneData();
            var task = (TaskData)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(TaskData));
            task.phoneData = phone;

            // The handler Employee.onEmployeeContribute calls: a hardware contribution of 7.
            typeof(EmployeeWorkUI).GetMethod("OnEmployeeContribute", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(workUI, new object[] { (int)ProjectType.Hardware, 7, task });

            var bubble = Object.FindObjectsByType<ContributeBubbleUI>(FindObjectsSortMode.None);
            Assert.Single(bubble);
            Assert.True(bubble[0].gameObject.activeSelf);
            Assert.Equal(0, phone.hardwareScore);

            // Scale in 0.2 s, rise 0.8 s, fly 0.4 s, then fade 0.1 s.
            UnityHost.Run(2f);
            Assert.Equal(7, phone.hardwareScore);
            Assert.Equal(0, phone.softwareScore);
            Assert.False(bubble[0].gameObject.activeSelf);
        }

        [Fact]
        public void TriggerWithoutSteamLeavesTheAchievementUntouched()
        {
            Engine.Fresh();
            Assert.False(Steamworks.SteamClient.IsValid);
            var achievement = new Steamworks.Data.Achievement("SELL_1");
            AchievementManager.TriggerAchievement(achievement);
            Assert.False(achievement.State);
            // Without Steam every achievement counts as unlocked, so nothing is triggered.
            Assert.True(achievement.IsUnlocked());
        }
    }
}
