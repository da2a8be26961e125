// Stand-in for Unity's ScriptableObject: a plain data asset object.
namespace UnityEngine
{
    public class ScriptableObject : Object { }
}
