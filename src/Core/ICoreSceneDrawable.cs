namespace DRAVETIA.Core
{
    /// <summary>
    /// Implemented by objects that draw their own scene GUI when this is raised.
    /// </summary>
    public interface ICoreSceneDrawable
    {

        /// <summary>
        /// Raises drawing scene event
        /// </summary>
        void OnSceneGUI();

    }
}
