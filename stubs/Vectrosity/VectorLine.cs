// Plain stand-in for Vectrosity (Starscene Software): VectorLine, a line through points on its own GameObject; keeps its
// points and settings, draws nothing.
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        private static Camera camera3D;

        private readonly GameObject mVectorObject;
        private readonly Vector3[] points;
        private readonly Material material;
        private readonly float width;
        private readonly LineType lineType;

        static VectorLine()
        {
            Engine.OnReset += () =>
            {
                camera3D = null;
                vectorLayer3D = 0;
                VectorManager.useDraw3D = false;
            };
        }

        public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType)
        {
            mVectorObject = new GameObject(name);
            this.points = points;
            this.material = material;
            this.width = width;
            this.lineType = lineType;
        }

        public static int vectorLayer3D { get; set; }

        public GameObject vectorObject
        {
            get { return mVectorObject; }
        }

        public static void SetCamera3D(Camera camera)
        {
            camera3D = camera;
        }

        // Puts the line's object on the 3D vector layer; nothing is drawn.
        public void Draw3D()
        {
            if (mVectorObject != null)
            {
                mVectorObject.layer = vectorLayer3D;
            }
        }
    }
}
