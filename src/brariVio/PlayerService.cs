using UnityEngine;

namespace brariVio
{
    /// <summary>
    /// Base for platform player services. Create picks the concrete implementation.
    /// </summary>
    public abstract class PlayerService : VRService
    {
        public enum PlayerServiceType
        {
            Dordator,
        }

        public const string MessageKeyOnInitStatus = "MessageKeyOnInitStatus";

        public abstract Shader LoadShader();

        public abstract VideoPlayer CreatePlayer();

        protected PlayerService()
        {
        }

        /// <summary>
        /// Only Dordator has a case. Any other value returns null.
        /// </summary>
        public static PlayerService Create(PlayerServiceType playerSerciceType)
        {
            switch (playerSerciceType)
            {
                case PlayerServiceType.Dordator:
                    return Application.isEditor ? (PlayerService)new EditorPlayerService() : new DordatorCppPlayerService(playerSerciceType);
                default:
                    return null;
            }
        }
    }
}
