/*
 * Stand-in for XNA's avatar types (Microsoft.Xna.Framework.GamerServices), which MonoGame does not
 * have. The 3D avatar renderer is not rebuilt: random descriptions are valid, animations advance
 * their time, and Draw draws nothing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarAnimationPreset
    {
        Stand0, Stand1, Stand2, Stand3, Stand4, Stand5, Stand6, Stand7,
        Celebrate, Clap, Wave,
        FemaleAngry, FemaleConfused, FemaleCry, FemaleIdleCheckNails, FemaleIdleFixShoe, FemaleIdleLookAround,
        FemaleIdleShiftWeight, FemaleLaugh, FemaleShocked, FemaleYawn,
        MaleAngry, MaleConfused, MaleCry, MaleIdleCheckHand, MaleIdleLookAround, MaleIdleShiftWeight,
        MaleIdleStretch, MaleLaugh, MaleSurprised, MaleYawn,
    }

    public struct AvatarExpression
    {
    }

    public class AvatarDescription
    {
        public bool IsValid { get; private set; }

        public static AvatarDescription CreateRandom()
        {
            return new AvatarDescription { IsValid = true };
        }

        /// <summary>
        /// A gamer's own avatar cannot be fetched here; the fetch completes at once with an invalid
        /// description, so callers fall back to a random one.
        /// </summary>
        public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
        {
            IAsyncResult result = new CompletedResult(new AvatarDescription(), state);
            if (callback != null)
                callback(result);
            return result;
        }

        public static AvatarDescription EndGetFromGamer(IAsyncResult result)
        {
            return (AvatarDescription)((CompletedResult)result).Value;
        }
    }

    public class AvatarRenderer : IDisposable
    {
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }

        public AvatarRenderer(AvatarDescription description)
        {
        }

        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }

        public void Dispose()
        {
        }
    }

    public class AvatarAnimation
    {
        TimeSpan currentPosition;

        public IList<Matrix> BoneTransforms { get; } = new Matrix[71];
        public AvatarExpression Expression { get { return new AvatarExpression(); } }

        public AvatarAnimation(AvatarAnimationPreset preset)
        {
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            currentPosition += elapsedAnimationTime;
        }
    }
}
