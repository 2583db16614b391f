using System;
using System.Linq;
using MahjongMoves;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace MahjongMoves.Tests
{
    public class FrameworkTests : GameTest
    {
        class PlainScreen : GameScreen
        {
        }

        [Fact]
        public void ScreensTransitionOnGoHiddenWhenCoveredAndRemoveThemselvesWhenOff()
        {
            ToMainMenu();
            MainMenuScreen menu = game.Top<MainMenuScreen>();

            MessageBoxScreen popup = new MessageBoxScreen("?");
            game.Screens.AddScreen(popup);
            game.Step(0.1);
            Assert.Equal(ScreenState.TransitionOn, popup.ScreenState);
            Assert.InRange(popup.TransitionAlpha, 1, 254);
            game.Step(0.1, 2);
            Assert.Equal(ScreenState.Active, popup.ScreenState);
            Assert.Equal(255, popup.TransitionAlpha);
            Assert.Equal(ScreenState.Active, menu.ScreenState);
            Assert.False(menu.IsActive);

            popup.ExitScreen();
            game.Step(0.1);
            Assert.Equal(ScreenState.TransitionOff, popup.ScreenState);
            Assert.Contains(popup, game.Screens.GetScreens());
            game.Step(0.1, 2);
            Assert.DoesNotContain(popup, game.Screens.GetScreens());

            game.Press(Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
            game.Step(0.1, 11);
            Assert.Equal(ScreenState.Hidden, menu.ScreenState);

            PlainScreen plain = new PlainScreen();
            game.Screens.AddScreen(plain);
            game.Step();
            plain.ExitScreen();
            Assert.DoesNotContain(plain, game.Screens.GetScreens());
        }

        [Fact]
        public void TimerCountsGameTimeToItsTotal()
        {
            Timer timer = new Timer();
            timer.Start(2);
            timer.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.5)));
            Assert.True(timer.IsActive);
            Assert.Equal(0.25f, timer.PercentComplete);
            Assert.Equal(0.5, timer.CurrentDuration);

            timer.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(2)));
            Assert.False(timer.IsActive);
            Assert.Equal(1f, timer.PercentComplete);
            Assert.Equal(timer.TotalDuration, timer.CurrentDuration);
        }

        [Fact]
        public void AnEffectBurstsInItsOwnBlendModeAndDiesAfterItsLife()
        {
            ParticleEffectManager particles = new ParticleEffectManager(game.Screens.Content);
            particles.RegisterParticleEffect(ParticleEffectType.FireworkExplosion, "Particles/fireworkExplosion.xml", 2);
            RenderTarget2D target = new RenderTarget2D(game.GraphicsDevice, 64, 64);

            Func<SpriteBlendMode, int> lit = mode =>
            {
                game.GraphicsDevice.SetRenderTarget(target);
                game.GraphicsDevice.Clear(Color.Transparent);
                game.Screens.SpriteBatch.Begin();
                particles.Draw(game.Screens.SpriteBatch, mode);
                game.Screens.SpriteBatch.End();
                game.GraphicsDevice.SetRenderTarget(null);
                Color[] pixels = new Color[64 * 64];
                target.GetData(pixels);
                return pixels.Count(c => c != Color.Transparent);
            };

            Assert.Equal(0, lit(SpriteBlendMode.Additive));
            particles.SpawnEffect(ParticleEffectType.FireworkExplosion, new Vector2(32, 32));
            Assert.True(lit(SpriteBlendMode.Additive) > 0);
            Assert.Equal(0, lit(SpriteBlendMode.AlphaBlend));

            particles.Update(0.5f);
            Assert.True(lit(SpriteBlendMode.Additive) > 0);
            particles.Update(1.2f);
            Assert.Equal(0, lit(SpriteBlendMode.Additive));
        }
    }
}
