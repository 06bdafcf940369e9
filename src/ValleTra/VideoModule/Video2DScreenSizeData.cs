/*
 * Holds a 2D screen's top position, an optional bottom position, and its width and height; the
 * three-argument constructor leaves bottom at Vector3's zero default.
 */
namespace ValleTra.VideoModule
{
    using UnityEngine;

    public class Video2DScreenSizeData
    {
        public Vector3 top;
        public Vector3 bottom;
        public float width;
        public float height;

        public Video2DScreenSizeData(Vector3 top, float width, float height)
        {
            this.top = top;
            this.width = width;
            this.height = height;
        }

        public Video2DScreenSizeData(Vector3 top, Vector3 bottom, float width, float height)
        {
            this.top = top;
            this.bottom = bottom;
            this.width = width;
            this.height = height;
        }
    }
}
