using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    /// <summary>
    /// UI custom effect.
    /// This script sends custom effect factors to vertices (UV2).
    ///
    /// It does not have an implementation of the effect to the vertex, so that you apply your own power to the vertex with shader processing.
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(Graphic))]
    [DisallowMultipleComponent]
    public class UICustomEffect : UIEffectBase
    {
        [SerializeField]
        private Vector4 m_CustomFactor1;
        [SerializeField]
        private Vector4 m_CustomFactor2;

        /// <summary>
        /// Gets or sets the custom factor1.
        /// </summary>
        /// <value>The effect factor.</value>
        public Vector4 customFactor1
        {
            get
            {
                return m_CustomFactor1;
            }
            set
            {
                m_CustomFactor1 = value;
                // Writing through the property marks the graphic dirty so the mesh is rebuilt.
                // Writing the field directly does not.
                SetDirty();
            }
        }

        /// <summary>
        /// Gets or sets the custom factor2.
        /// </summary>
        /// <value>The effect factor.</value>
        public Vector4 customFactor2
        {
            get
            {
                return m_CustomFactor2;
            }
            set
            {
                m_CustomFactor2 = value;
                SetDirty();
            }
        }



        /// <summary>
        /// Raises the populate mesh event.
        /// </summary>
        /// <param name="vh">Vertex Helper.</param>
        public override void ModifyMesh(VertexHelper vh)
        {
            // An inactive effect leaves the mesh untouched.
            if (!isActiveAndEnabled)
                return;

            // The stream is a flat triangle list with shared vertices repeated, so it must go back
            // through AddUIVertexTriangleStream.
            vh.GetUIVertexStream(tempVerts);

            UIVertex vertex;

            // Each Vector4 is clamped to 0..1 and packed into one float. Every vertex gets the
            // same pair: factor 1 in uv1.x and factor 2 in uv1.y.
            var packedFactors = new Vector2(Packer.ToFloat(m_CustomFactor1), Packer.ToFloat(m_CustomFactor2));


            for (var i = 0; i < tempVerts.Count; i++)
            {
                vertex = tempVerts[i];

                vertex.uv1 = packedFactors;

                tempVerts[i] = vertex;
            }

            vh.Clear();
            vh.AddUIVertexTriangleStream(tempVerts);
            // tempVerts is reused between calls, so it is emptied for the next rebuild.
            tempVerts.Clear();
        }
    }
}
