/*
 * Stand-in for the bloom post-process component. Its shaders cannot be compiled here (MonoGame's
 * effect compiler needs Wine), so it passes the frame through unchanged.
 */
using Microsoft.Xna.Framework;

namespace MahjongMoves
{
    public class BloomSettings
    {
        public readonly string Name;
        public readonly float BloomThreshold;
        public readonly float BlurAmount;
        public readonly float BloomIntensity;
        public readonly float BaseIntensity;
        public readonly float BloomSaturation;
        public readonly float BaseSaturation;

        public BloomSettings(string name, float bloomThreshold, float blurAmount, float bloomIntensity,
                             float baseIntensity, float bloomSaturation, float baseSaturation)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }

        public static BloomSettings[] PresetSettings =
        {
            new BloomSettings("Default", 0.25f, 4, 1.25f, 1, 1, 1),
        };
    }

    public class BloomComponent : DrawableGameComponent
    {
        public BloomSettings Settings { get; set; } = BloomSettings.PresetSettings[0];

        public BloomComponent(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// The frame is drawn straight to the back buffer.
        /// </summary>
        public void BeginDraw()
        {
        }

        public override void Draw(GameTime gameTime)
        {
        }
    }
}
