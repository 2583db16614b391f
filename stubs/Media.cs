/*
 * Stand-in for XNA's Video and VideoPlayer (Microsoft.Xna.Framework.Media). MonoGame's desktop
 * versions throw NotImplementedException and its pipeline cannot import video here, so the video
 * device is not rebuilt: a video is a placeholder .xnb read by VideoReader, and the player keeps
 * its state but has no frame to give. These types share MonoGame's full names and win over them
 * inside the game (warning CS0436).
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public class Video
    {
    }

    public class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            return new Video();
        }
    }

    public class VideoPlayer
    {
        public MediaState State { get; private set; }
        public bool IsLooped { get; set; }

        public void Play(Video video)
        {
            State = MediaState.Playing;
        }

        public void Stop()
        {
            State = MediaState.Stopped;
        }

        public Texture2D GetTexture()
        {
            return null;
        }
    }
}
