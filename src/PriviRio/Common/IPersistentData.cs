namespace PriviRio.Common
{
    /// <summary>
    /// Data that PersistentDataIO stores as the text of one file.
    /// </summary>
    public interface IPersistentData
    {
        /// <summary>
        /// The file path; a relative path is resolved under Application.persistentDataPath.
        /// </summary>
        string NativePath { get; set; }

        string Serialize();

        void Deserialize(string text);
    }
}
