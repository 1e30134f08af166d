using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayerTests
    {
        public PlayerTests() { Host.Reset(); }

        [Fact]
        public void MovementInputWalksThePlayerAlongTheCameraHeading()
        {
            ThirdPersonChar player = null;
            Host.Build(() => player = Scene.Level());
            Host.SetValue("Movement", new Vector2(0, 1));
            Host.Run(1f);
            Assert.True(player.transform.position.z > 5);
            Assert.True(player.isGrounded);
            Assert.Empty(Host.Errors);
        }
    }
}
