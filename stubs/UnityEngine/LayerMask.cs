using System;

namespace UnityEngine
{
    /// <summary>
    /// A set of the 32 layers as bits, plus the table of layer names. Unity's built-in names are
    /// there from the start; a scene's own layers are named with SetLayerName.
    /// </summary>
    public struct LayerMask
    {
        private const int LayerCount = 32;

        private static readonly string[] LayerNames = CreateDefaultNames();

        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = intVal;
            return mask;
        }

        /// <summary>
        /// The name of the layer, or "" when the layer has none (or the number is out of range).
        /// </summary>
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= LayerCount)
            {
                return string.Empty;
            }
            lock (LayerNames)
            {
                return LayerNames[layer] ?? string.Empty;
            }
        }

        /// <summary>
        /// The number of the layer with this name, or -1 when no layer has it.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            lock (LayerNames)
            {
                for (int i = 0; i < LayerCount; i++)
                {
                    if (LayerNames[i] == layerName)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// The mask with the bit of every named layer set; names no layer has are skipped.
        /// </summary>
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException("layerNames");
            }
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        /// <summary>
        /// Names a layer, as a project's tag and layer settings would (null or "" takes the name away).
        /// </summary>
        public static void SetLayerName(int layer, string layerName)
        {
            if (layer < 0 || layer >= LayerCount)
            {
                throw new ArgumentOutOfRangeException("layer", "A layer number is 0..31.");
            }
            lock (LayerNames)
            {
                LayerNames[layer] = string.IsNullOrEmpty(layerName) ? string.Empty : layerName;
            }
        }

        /// <summary>
        /// Puts the layer names back to Unity's built-in ones.
        /// </summary>
        public static void ResetLayerNames()
        {
            string[] defaults = CreateDefaultNames();
            lock (LayerNames)
            {
                Array.Copy(defaults, LayerNames, LayerCount);
            }
        }

        private static string[] CreateDefaultNames()
        {
            string[] names = new string[LayerCount];
            for (int i = 0; i < LayerCount; i++)
            {
                names[i] = string.Empty;
            }
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }
    }
}
