/*
 * Persistence checks, each on a fresh engine directory. Util.GetInt must still return a value read
 * once from PlayerPrefs after the key is deleted and the host is reset onto the same data path.
 * DataSerializer keys saved under one profile must not be visible from another.
 */
using System;
using ToolBox.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class SaveTests
    {
        [Fact]
        public void GetIntMovesAPlayerPrefsValueIntoTheGlobalStore()
        {
            var dir = Engine.Fresh();
            PlayerPrefs.SetInt("startFund", 1234);
            Assert.Equal(1234, Util.GetInt("startFund", 0));
            PlayerPrefs.DeleteKey("startFund");
            // The second read can only come from the store under dir, because PlayerPrefs no
            // longer has the key.
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
            UnityHost.Reset();
            Assert.Equal(1234, Util.GetInt("startFund", 0));
        }

        [Fact]
        public void ASavedProfileIsNotSeenFromAnother()
        {
            Engine.Fresh();
            DataSerializer.ChangeProfile(1);
            var go = new GameObject("GameManager");
            // The object is inactive while dayProgress is assigned, so the field is set before the
            // object activates.
            go.SetActive(false);
            var gm = go.AddComponent<GameManager>();
            gm.dayProgress = new GameObject("dayProgress").AddComponent<Image>();
            go.SetActive(true);
            gm.Save();
            Assert.True(DataSerializer.HasKey("money"));
            DataSerializer.ChangeProfile(2);
            Assert.False(DataSerializer.HasKey("money"));
            DataSerializer.ChangeProfile(1);
            Assert.Equal(gm.currentMoney, DataSerializer.Load<long>("money"));
        }
    }
}
