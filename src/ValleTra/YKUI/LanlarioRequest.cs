/*
 * Holds a room id, a user id, a 3D flag and an arbitrary payload. They are set once through the
 * constructor, whose parameters default to 0, 0, false and null, and read back through getter-only
 * properties.
 */
namespace ValleTra.YKUI
{
    //can add more lanlario requesttype here
    public class LanlarioRequest
    {
        private long roomId;
        private long userId;
        private bool is3d;
        /// <summary>
        /// Typed as object, so readers of Param must cast it to whatever the request kind expects.
        /// </summary>
        private object param;
        public LanlarioRequest(long roomId = 0, long userId = 0, bool is3d = false, object param = null)
        {
            this.roomId = roomId;
            this.userId = userId;
            this.is3d = is3d;
            this.param = param;
        }

        public long RoomId
        {
            get
            {
                return roomId;
            }
        }

        public long UserId
        {
            get
            {
                return userId;
            }
        }

        public bool Is3d
        {
            get
            {
                return is3d;
            }
        }

        public object Param
        {
            get
            {
                return param;
            }
        }
    }
}
