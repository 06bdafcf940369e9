/* Stand-in for the frame callback library of FrameCallbackRenderer.cs: frames are taken and dropped. */
void PlayerNotifyTextureReady(int serviceId, int playerId, void *tex) { (void)serviceId; (void)playerId; (void)tex; }
void PlayerNotifyYUVTextureReady(int serviceId, int playerId, void *y, void *u, void *v) { (void)serviceId; (void)playerId; (void)y; (void)u; (void)v; }
void PlayerRender(int serviceId, int playerId) { (void)serviceId; (void)playerId; }
