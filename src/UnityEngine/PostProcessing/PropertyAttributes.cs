/*
 * Inspector attributes for post-processing settings. Each one only stores the data a custom drawer
 * reads: a field name for get/set access, a float minimum, the name of a trackball method, or
 * nothing for the trackball group decorator.
 */
namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// The get/set attribute tells the inspector that the field should use the
    /// provided setter/getter instead of accessing the field directly.
    /// </summary>
    public sealed class GetSetAttribute : PropertyAttribute
    {
        public readonly string name;
        /// <summary>
        /// Starts false; the constructor sets only name.
        /// </summary>
        public bool dirty = false;

        /// <summary>
        /// A custom field drawer for some error handling and <see cref="PostProcessingModel" /> state warnings
        /// </summary>
        /// <param name="name">The name of the underlying field to access</param>
        public GetSetAttribute(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// Specifies the minimum value a field can have.
    /// Only used when the field is slided from the inspector.
    /// </summary>
    public sealed class MinAttribute : PropertyAttribute
    {
        /// <summary>
        /// Enforced only by the slider when the value is changed from the inspector.
        /// </summary>
        public readonly float min;

        /// <summary>
        /// The attribute constructor is the minimum value the field can have.
        /// </summary>
        /// <param name="min">The minimum value</param>
        public MinAttribute(float min)
        {
            this.min = min;
        }
    }

    /// <summary>
    /// Tells the inspector to show a trackball control instead of the usual representation (must be a valid <see cref="UnityEngine.PostProcessing.TrackballAttribute" />).
    /// </summary>
    public sealed class TrackballAttribute : PropertyAttribute
    {
        public readonly string method;

        /// <summary>
        /// The attribute constructor. Specifies which method to use to create the trackball control.
        /// </summary>
        /// <param name="method">The name of the method. The latter must be a static method and accept a single Vector4 parameter.</param>
        public TrackballAttribute(string method)
        {
            this.method = method;
        }
    }

    /// <summary>
    /// Sets the decorator for a group of trackballs.
    /// </summary>
    public sealed class TrackballGroupAttribute : PropertyAttribute
    {
    }
}
