namespace TelraTia.Initialization
{
    /// <summary>
    /// Defines a method of initializing the project game.
    /// </summary>
    public abstract class GameInitializer : ScriptableInitializer
    {
        #region Methods
        protected abstract void InitializeGame();
        #endregion


        #region ScriptableInitializer Overrides.
        public override void Initialize()
        {
            try
            {
                InitializeGame();
                OnSuccess();
            }
            catch
            {
                OnFailure();

                throw;
            }
        }
        #endregion
    } // GameInitializer (class)
} // TelraTia.Initialization (namespace)
