/*
 * Casts a PlayerService to SyleVoPlayerService; when the service is of another type, the cast
 * exception is logged and null is returned, and a null service comes back as null.
 */
using System;
using UnityEngine;

namespace brariVio
{
    public class PlayerServiceUtil
    {
        public PlayerServiceUtil()
        {
        }

        public static brariVio.SyleVoPlayerService CastSyleVoPlayerService(PlayerService playerService)
        {
            try
            {
                return (brariVio.SyleVoPlayerService)playerService;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return null;
            }
        }
    }
}
