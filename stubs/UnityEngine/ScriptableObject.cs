// Stand-in for Unity's ScriptableObject: a data asset.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
