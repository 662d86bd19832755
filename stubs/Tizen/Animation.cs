// Part of the stand-in for the Tizen platform: animations. Nothing moves; an animation that was
// played finishes when the host's current command is done: its targets take their values, then
// Finished is raised.
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class Animation : IDisposable
    {
        private static readonly List<Animation> Played = new List<Animation>();
        private readonly List<(View Target, string Property, object Value)> targets = new List<(View, string, object)>();

        public Animation(int durationMilliSeconds)
        {
        }

        public event EventHandler Finished;

        public void AnimateTo(View target, string property, object destinationValue) => targets.Add((target, property, destinationValue));

        public void Play() => Played.Add(this);

        public void Stop() => Played.Remove(this);

        public void Dispose() => Played.Remove(this);

        internal static void FinishPlayed()
        {
            var played = Played.ToArray();
            Played.Clear();
            foreach (var animation in played)
            {
                foreach (var (target, property, value) in animation.targets)
                {
                    var info = target.GetType().GetProperty(property);
                    info.SetValue(target, Convert.ChangeType(value, info.PropertyType, CultureInfo.InvariantCulture));
                }

                animation.Finished?.Invoke(animation, EventArgs.Empty);
            }
        }
    }
}
