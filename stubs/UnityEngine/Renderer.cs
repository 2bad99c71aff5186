using System;

namespace UnityEngine
{
    /// <summary>
    /// What would draw an object. Nothing is drawn: the renderer keeps whether it is on and its
    /// materials. As in Unity, reading material (or materials) first gives the renderer its own copy
    /// of the shared material, so changing it leaves other renderers alone; sharedMaterial(s) are the
    /// materials as they are, shared with whoever else uses them.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;

        private Material[] m_Materials = new Material[0];

        /// <summary>
        /// Which of m_Materials are this renderer's own copies (made by reading material/materials).
        /// Not copied by Instantiate, so a copy makes copies of its own.
        /// </summary>
        [NonSerialized]
        private bool[] m_Owned = new bool[0];

        /// <summary>
        /// A copy of the list of materials; the materials in it are the shared ones themselves.
        /// Setting it replaces the list.
        /// </summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
                m_Owned = new bool[m_Materials.Length];
            }
        }

        /// <summary>
        /// The first material, or null. Setting it replaces the first material.
        /// </summary>
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetMaterial(0, value, false); }
        }

        /// <summary>
        /// The first material as this renderer's own copy (made on first read), or null when there
        /// is none. Setting it replaces the first material.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    return null;
                }
                return OwnCopy(0);
            }
            set { SetMaterial(0, value, true); }
        }

        /// <summary>
        /// All the materials as this renderer's own copies (made on first read). Setting it replaces
        /// the list.
        /// </summary>
        public Material[] materials
        {
            get
            {
                Material[] result = new Material[m_Materials.Length];
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    result[i] = OwnCopy(i);
                }
                return result;
            }
            set
            {
                sharedMaterials = value;
                KeepOwnedInStep();
                for (int i = 0; i < m_Owned.Length; i++)
                {
                    m_Owned[i] = true;
                }
            }
        }

        private Material OwnCopy(int index)
        {
            KeepOwnedInStep();
            Material shared = m_Materials[index];
            if (shared == null || m_Owned[index])
            {
                return shared;
            }
            Material copy = new Material(shared);
            copy.name = shared.name + " (Instance)";
            m_Materials[index] = copy;
            m_Owned[index] = true;
            return copy;
        }

        private void SetMaterial(int index, Material value, bool owned)
        {
            KeepOwnedInStep();
            if (m_Materials.Length <= index)
            {
                Array.Resize(ref m_Materials, index + 1);
                Array.Resize(ref m_Owned, index + 1);
            }
            m_Materials[index] = value;
            m_Owned[index] = owned;
        }

        /// <summary>
        /// Makes the list of own copies as long as the list of materials (a fresh copy of the
        /// renderer starts with none marked).
        /// </summary>
        private void KeepOwnedInStep()
        {
            if (m_Owned == null)
            {
                m_Owned = new bool[m_Materials.Length];
            }
            else if (m_Owned.Length != m_Materials.Length)
            {
                Array.Resize(ref m_Owned, m_Materials.Length);
            }
        }
    }
}
