/*
 * Property attribute that stores a single float lower bound, min, which is set by the constructor.
 */
using UnityEngine;
namespace Moments
{
    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float min;
        public MinAttribute(float min)
        {
            this.min = min;
        }
    }
}
