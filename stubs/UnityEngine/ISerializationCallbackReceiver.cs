// Stand-in for UnityEngine's ISerializationCallbackReceiver: hooks JsonUtility calls around (de)serialization.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
