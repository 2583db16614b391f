/*
 * Loads particle effects from their XML definitions under the content root and keeps a number of
 * instances of each ready. An effect is one or more systems, each with a texture, a blend mode, the
 * particles one burst throws out, their life time, a speed range and start and end colours and
 * scales. SpawnEffect bursts the next instance at a point (the oldest when all are busy), Update
 * ages and moves the particles, and Draw draws the systems of one blend mode, since the screens
 * draw once inside an AlphaBlend batch and once inside an Additive batch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace MahjongMoves
{
    public class ParticleEffectManager
    {
        #region Particle systems

        /// <summary>
        /// One system of an effect and the particles of all its instances, instance i owning the
        /// slots from i * Particles on. A particle is alive while its age is below Life.
        /// </summary>
        class ParticleSystem
        {
            public Texture2D Texture;
            public SpriteBlendMode BlendMode;
            public int Particles;
            public float Life;
            public float MinSpeed, MaxSpeed;
            public Color StartColor, EndColor;
            public float StartScale, EndScale;

            public Vector2[] Positions;
            public Vector2[] Velocities;
            public float[] Ages;
        }

        class ParticleEffect
        {
            public List<ParticleSystem> Systems = new List<ParticleSystem>();
            public int Instances;
            public int NextInstance;
        }

        #endregion

        #region Fields

        ContentManager content;
        Dictionary<ParticleEffectType, ParticleEffect> effects = new Dictionary<ParticleEffectType, ParticleEffect>();

        #endregion

        #region Initialization

        public ParticleEffectManager(ContentManager content)
        {
            this.content = content;
        }

        /// <summary>
        /// Reads the effect's definition (a path under the content root) and keeps count instances
        /// of it ready.
        /// </summary>
        public void RegisterParticleEffect(ParticleEffectType type, string definitionFile, int count)
        {
            ParticleEffect effect = new ParticleEffect { Instances = count };

            using (Stream stream = TitleContainer.OpenStream(Path.Combine(content.RootDirectory, definitionFile)))
            {
                foreach (XElement element in XDocument.Load(stream).Root.Elements("ParticleSystem"))
                {
                    ParticleSystem system = new ParticleSystem
                    {
                        Texture = content.Load<Texture2D>((string)element.Attribute("Texture")),
                        BlendMode = (SpriteBlendMode)Enum.Parse(typeof(SpriteBlendMode), (string)element.Attribute("BlendMode")),
                        Particles = (int)element.Attribute("Particles"),
                        Life = (float)element.Attribute("Life"),
                        MinSpeed = (float)element.Attribute("MinSpeed"),
                        MaxSpeed = (float)element.Attribute("MaxSpeed"),
                        StartColor = ParseColor((string)element.Attribute("StartColor")),
                        EndColor = ParseColor((string)element.Attribute("EndColor")),
                        StartScale = (float)element.Attribute("StartScale"),
                        EndScale = (float)element.Attribute("EndScale"),
                    };
                    system.Positions = new Vector2[count * system.Particles];
                    system.Velocities = new Vector2[count * system.Particles];
                    system.Ages = new float[count * system.Particles];
                    for (int i = 0; i < system.Ages.Length; i++)
                        system.Ages[i] = system.Life;
                    effect.Systems.Add(system);
                }
            }

            effects[type] = effect;
        }

        public void UnregisterParticleEffect(ParticleEffectType type)
        {
            effects.Remove(type);
        }

        /// <summary>
        /// "R,G,B,A", each 0 to 255.
        /// </summary>
        static Color ParseColor(string rgba)
        {
            string[] c = rgba.Split(',');
            return new Color(int.Parse(c[0], CultureInfo.InvariantCulture), int.Parse(c[1], CultureInfo.InvariantCulture),
                             int.Parse(c[2], CultureInfo.InvariantCulture), int.Parse(c[3], CultureInfo.InvariantCulture));
        }

        #endregion

        #region Spawn, Update and Draw

        public void SpawnEffect(ParticleEffectType type, Vector2 position)
        {
            ParticleEffect effect = effects[type];
            int instance = effect.NextInstance;
            effect.NextInstance = (instance + 1) % effect.Instances;

            foreach (ParticleSystem system in effect.Systems)
            {
                for (int i = instance * system.Particles; i < (instance + 1) * system.Particles; i++)
                {
                    float angle = (float)(RandomMath.Random.NextDouble() * MathHelper.TwoPi);
                    float speed = MathHelper.Lerp(system.MinSpeed, system.MaxSpeed, (float)RandomMath.Random.NextDouble());

                    system.Positions[i] = position;
                    system.Velocities[i] = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * speed;
                    system.Ages[i] = 0;
                }
            }
        }

        public void Update(float elapsedSeconds)
        {
            foreach (ParticleEffect effect in effects.Values)
                foreach (ParticleSystem system in effect.Systems)
                    for (int i = 0; i < system.Ages.Length; i++)
                    {
                        if (system.Ages[i] < system.Life)
                        {
                            system.Ages[i] += elapsedSeconds;
                            system.Positions[i] += system.Velocities[i] * elapsedSeconds;
                        }
                    }
        }

        /// <summary>
        /// Draws the live particles of the systems whose blend mode is the one given, inside the
        /// caller's open sprite batch.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, SpriteBlendMode blendMode)
        {
            foreach (ParticleEffect effect in effects.Values)
                foreach (ParticleSystem system in effect.Systems)
                {
                    if (system.BlendMode != blendMode)
                        continue;

                    Vector2 origin = new Vector2(system.Texture.Width / 2f, system.Texture.Height / 2f);

                    for (int i = 0; i < system.Ages.Length; i++)
                    {
                        if (system.Ages[i] < system.Life)
                        {
                            float age = system.Ages[i] / system.Life;
                            spriteBatch.Draw(system.Texture, system.Positions[i], null,
                                             Color.Lerp(system.StartColor, system.EndColor, age), 0, origin,
                                             MathHelper.Lerp(system.StartScale, system.EndScale, age), SpriteEffects.None, 0);
                        }
                    }
                }
        }

        #endregion
    }
}
