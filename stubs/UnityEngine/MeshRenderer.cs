using System;

namespace UnityEngine
{
    /// <summary>
    /// The renderer of a mesh: a Renderer with nothing of its own.
    /// </summary>
    public class MeshRenderer : Renderer
    {
    }
}
