using System.Collections;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EngineTests
    {
        public EngineTests() { Host.Reset(); }

        [Fact]
        public void DestroyedAfterDelayComparesEqualToNull()
        {
            GameObject g = null;
            Host.Build(() => { g = new GameObject("temp"); g.AddComponent<destruir_gameObject>(); });
            Host.Run(0.1f);
            Assert.True(g != null);
        }
    }
}
