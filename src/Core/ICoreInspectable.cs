namespace DRAVETIA.Core
{
    /// <summary>
    /// Implemented by objects that draw their own inspector GUI; return true after editing data.
    /// </summary>
    public interface ICoreInspectable
    {
        /// <summary>
        /// Raises the inspector custom GUI event
        /// </summary>
        /// <returns>whether or not data has been modified</returns>
        bool OnInspectorGUI();

    }
}
