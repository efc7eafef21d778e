// Stands in for Unity's UnityEngine.Rect: a 2D rectangle (x, y, width, height).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        private float m_XMin;
        private float m_YMin;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            this.m_XMin = x;
            this.m_YMin = y;
            this.m_Width = width;
            this.m_Height = height;
        }

        public float x
        {
            get { return this.m_XMin; }
            set { this.m_XMin = value; }
        }

        public float y
        {
            get { return this.m_YMin; }
            set { this.m_YMin = value; }
        }

        public float width
        {
            get { return this.m_Width; }
            set { this.m_Width = value; }
        }

        public float height
        {
            get { return this.m_Height; }
            set { this.m_Height = value; }
        }

        public Vector2 size
        {
            get { return new Vector2(this.m_Width, this.m_Height); }
        }

        public Vector2 center
        {
            get { return new Vector2(this.m_XMin + this.m_Width / 2f, this.m_YMin + this.m_Height / 2f); }
        }

        internal float xMin
        {
            get { return this.m_XMin; }
        }

        internal float yMin
        {
            get { return this.m_YMin; }
        }

        internal float xMax
        {
            get { return this.m_XMin + this.m_Width; }
        }

        internal float yMax
        {
            get { return this.m_YMin + this.m_Height; }
        }

        public bool Contains(Vector2 point)
        {
            return point.x >= this.xMin && point.x < this.xMax && point.y >= this.yMin && point.y < this.yMax;
        }
    }
}
