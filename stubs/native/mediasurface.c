/* Stand-in for the render media surface library of AndroidMediaSurfacePlugin.cs: surfaces are ids, nothing is drawn. */
#include <stddef.h>

void QRD_Media_Surface_Init(void) {}
/* Reports the surface as made at once, with its id as the texture id. */
void QRD_Media_Surface_CreateMediaSurface(int id, void (*onInited)(int, int)) { if (onInited) onInited(id, id); }
void QRD_Media_Surface_BindRenderTexture(int id, void *tex, int rw, int rh, int vw, int vh) { (void)id; (void)tex; (void)rw; (void)rh; (void)vw; (void)vh; }
void QRD_Media_Surface_SetSkipFrame(int id, int skip) { (void)id; (void)skip; }
void QRD_Media_Surface_SetTransformMatrix(int id, float *m) { (void)id; (void)m; }
void *QRD_Media_Surface_GetEGLContext(void) { return NULL; }
