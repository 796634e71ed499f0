/*
 * Checks the splash scene's MyLoad: it loads the "loading" scene after about three seconds when
 * the offer object is inactive. While the offer object is active, it waits until
 * UnityIAPShop.ShowStartFullOffer becomes true.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartupTests : GameTest
    {
        [Fact]
        public void SplashGoesToLoadingAfterThreeSeconds()
        {
            var offer = new GameObject("offer");
            offer.SetActive(false);
            Spawn<MyLoad>(("offer", offer));

            // The runs of 2.9 s and then 0.2 s bracket the three-second delay.
            Engine.Run(2.9f);
            Assert.Empty(LoadedScenes);
            Engine.Run(0.2f);
            Assert.Equal(new[] { "loading" }, LoadedScenes);
            Assert.Empty(Exceptions);
        }

        [Fact]
        public void SplashWaitsWhileTheStartOfferShows()
        {
            UnityIAPShop.ShowStartFullOffer = false;
            Spawn<MyLoad>(("offer", new GameObject("offer")));

            Engine.Run(6f);
            Assert.Empty(LoadedScenes);
            UnityIAPShop.ShowStartFullOffer = true;
            Engine.Run(1.1f);
            Assert.Equal(new[] { "loading" }, LoadedScenes);
        }
    }
}
