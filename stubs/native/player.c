/* Stand-in for the native player library of LibDordatorPlayer.cs (DLL_NAME): the native message queue and plain answers; it plays nothing. */
#include <pthread.h>
#include <stdlib.h>
#include <string.h>

typedef struct { char *key; char *message; } native_message;

/* Nothing here plays, so no message is ever posted: a handler waits until it is stopped. */
static pthread_mutex_t q_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t q_cond = PTHREAD_COND_INITIALIZER;
static int q_stops;

/* Blocks until StopHandlingNativeMessage is called, then answers with null key and message. */
void HandleNativeMessage(native_message *out)
{
    out->key = out->message = NULL;
    pthread_mutex_lock(&q_lock);
    while (q_stops == 0) pthread_cond_wait(&q_cond, &q_lock);
    q_stops--;
    pthread_mutex_unlock(&q_lock);
}

void StopHandlingNativeMessage(void)
{
    pthread_mutex_lock(&q_lock);
    q_stops++;
    pthread_cond_broadcast(&q_cond);
    pthread_mutex_unlock(&q_lock);
}

void ReleaseStr(char *str) { free(str); }

/* Player service and windows. */
int PlayerServiceInit(int type, const char *param) { (void)type; (void)param; return 0; }
static int next_player_id;
int PlayerWindowCreate(int type) { (void)type; return __sync_add_and_fetch(&next_player_id, 1); }
void PlayerWindowInit(int type, int id) { (void)type; (void)id; }
void PlayerWindowUninit(int type, int id) { (void)type; (void)id; }
void PlayerRelease(void) {}
void PlayerSetDisplayContext(int type, int id, void *surface, void *egl, const char *tileinfo) { (void)type; (void)id; (void)surface; (void)egl; (void)tileinfo; }

/* Statistics, account and settings: taken and dropped. */
void PlayerUpdateIsDmPingBack(int type, const char *isdm) { (void)type; (void)isdm; }
void PlayerUpdatePingBackMultiParam(int type, const char *keys, const char *values) { (void)type; (void)keys; (void)values; }
void PlayerDownloadPingBack(int type) { (void)type; }
void PlayerUpdateSidAndInistype(int type, const char *sid, const char *inistype) { (void)type; (void)sid; (void)inistype; }
void PlayerUpdatePingBackParam(int type, const char *key, const char *value) { (void)type; (void)key; (void)value; }
void PlayerSetHeadRotationForPingback(int type, const char *quat) { (void)type; (void)quat; }
void PlayerLogin(int type, const char *uid, const char *cookie, int vipLen, const char *vip) { (void)type; (void)uid; (void)cookie; (void)vipLen; (void)vip; }
void PlayerLogout(int type) { (void)type; }
void PlayerEnableDolby(int type, int enable) { (void)type; (void)enable; }
void PlayerSetLogLevel(int type, int level) { (void)type; (void)level; }
void PlayerUpdateApiKeyAndAuthCookie(int type, const char *apiKey, const char *cookie) { (void)type; (void)apiKey; (void)cookie; }
void PlayerUpdateDfp(int type, const char *dfp) { (void)type; (void)dfp; }
void PlayerPreloadVideo(int type, const char *tvId, int def, long long start) { (void)type; (void)tvId; (void)def; (void)start; }
void PlayerDeleteAllPreloadVideo(int type) { (void)type; }
void PlayerSetPreloadMaxVideoInfo(int type, int max) { (void)type; (void)max; }

/* Playback controls. */
void PlayerStart(int type, int id) { (void)type; (void)id; }
void PlayerStop(int type, int id) { (void)type; (void)id; }
void PlayerPause(int type, int id) { (void)type; (void)id; }
void PlayerResume(int type, int id) { (void)type; (void)id; }
void PlayerSleep(int type, int id) { (void)type; (void)id; }
void PlayerWakeup(int type, int id) { (void)type; (void)id; }
void PlayerSeekTo(int type, int id, long long pos) { (void)type; (void)id; (void)pos; }
void PlayerStep(int type, int id, int len) { (void)type; (void)id; (void)len; }
int PlayerGetDuration(int type, int id) { (void)type; (void)id; return 0; }
long long PlayerGetCurrentPosition(int type, int id) { (void)type; (void)id; return 0; }
void PlayerSetMute(int type, int id, int mute) { (void)type; (void)id; (void)mute; }
void PlayerSwitchStream(int type, int id, int def, int codec, int hdr, int track, int channel, const char *lid)
{ (void)type; (void)id; (void)def; (void)codec; (void)hdr; (void)track; (void)channel; (void)lid; }
void PlayerManualSetDefinitionForNextPrepare(int type, int id, int media, int def, int codec, int hdr, int track, int channel, const char *lid)
{ (void)type; (void)id; (void)media; (void)def; (void)codec; (void)hdr; (void)track; (void)channel; (void)lid; }
void PlayerEnableSkipHeadAndTrail(int type, int id, int enable) { (void)type; (void)id; (void)enable; }
void PlayerSwitchSubtitle(int type, int id, int sub) { (void)type; (void)id; (void)sub; }
void PlayerSetFov(int type, int id, float fov) { (void)type; (void)id; (void)fov; }
void PlayerSetHeadPose(int type, int id, float x, float y, float z, float w) { (void)type; (void)id; (void)x; (void)y; (void)z; (void)w; }
static int audio3d;
void PlayerEnable3DAudio(int type, int enable) { (void)type; audio3d = enable; }
int Player3DAudioEnabledOrNot(int type) { (void)type; return audio3d; }
void PlayerUpdateHeadTracking(int type, int id, int enable, float h, float v) { (void)type; (void)id; (void)enable; (void)h; (void)v; }
void PlayerSetEndTime(int type, int id, long long end) { (void)type; (void)id; (void)end; }

/* Prepare calls answer 1 (preparing). */
int PlayerPrepareVod(int type, int id, const char *albumId, const char *tvId, const char *vId, int videoType, int isVip,
    int start, int skip, int subtitle, int def, const char *stat)
{ (void)type; (void)id; (void)albumId; (void)tvId; (void)vId; (void)videoType; (void)isVip; (void)start; (void)skip; (void)subtitle; (void)def; (void)stat; return 1; }
int PlayerPrepareLive(int type, int id, const char *channelId, const char *programId, int videoType, int isVip,
    int skip, int subtitle, int def, const char *stat)
{ (void)type; (void)id; (void)channelId; (void)programId; (void)videoType; (void)isVip; (void)skip; (void)subtitle; (void)def; (void)stat; return 1; }
int PlayerPrepareLanlaRio(int type, int id, const char *roomId, const char *userId, const char *url, int videoType, int isVip,
    int skip, int subtitle, int def, const char *stat)
{ (void)type; (void)id; (void)roomId; (void)userId; (void)url; (void)videoType; (void)isVip; (void)skip; (void)subtitle; (void)def; (void)stat; return 1; }
int PlayerPrepareOffline(int type, int id, const char *path, int videoType, long long pos, const char *tvid, int isVip,
    int skip, int subtitle, int def, const char *stat)
{ (void)type; (void)id; (void)path; (void)videoType; (void)pos; (void)tvid; (void)isVip; (void)skip; (void)subtitle; (void)def; (void)stat; return 1; }
int PlayerSetVodNext(int type, int id, const char *albumId, const char *tvId, const char *vId, int videoType, int isVip, int start)
{ (void)type; (void)id; (void)albumId; (void)tvId; (void)vId; (void)videoType; (void)isVip; (void)start; return 0; }
int PlayerSetOfflineNext(int type, int id, const char *path, int videoType, long long pos, const char *tvid, int isVip)
{ (void)type; (void)id; (void)path; (void)videoType; (void)pos; (void)tvid; (void)isVip; return 0; }
int PlayerSetLocalMp4Next(int type, int id, const char *path) { (void)type; (void)id; (void)path; return 0; }
int PlayerGetAdCountTime(int type, int id) { (void)type; (void)id; return 0; }

/* Downloads: tasks are taken (0 = success) and never progress. */
typedef struct { char *filePath; int speed; int increasedSpeed; } download_task_info;
int PlayerDownloadAddTask(int taskId, const char *albumId, const char *tvId, int media, int isVip, int def,
    int codec, int hdr, int track, int channel, const char *lid)
{ (void)taskId; (void)albumId; (void)tvId; (void)media; (void)isVip; (void)def; (void)codec; (void)hdr; (void)track; (void)channel; (void)lid; return 0; }
int PlayerDownloadRemoveTask(int taskId) { (void)taskId; return 0; }
int PlayerDownloadStartTask(int taskId) { (void)taskId; return 0; }
int PlayerDownloadPauseTask(int taskId) { (void)taskId; return 0; }
int PlayerDownloadStopTask(int taskId) { (void)taskId; return 0; }
int PlayerDownloadResetTask(int taskId) { (void)taskId; return 0; }
int PlayerDownloadGetTaskInfo(int taskId, download_task_info *info) { (void)taskId; memset(info, 0, sizeof *info); return 0; }
int PlayerGetBitStream(const char *albumId, const char *tvId, int media, int isVip) { (void)albumId; (void)tvId; (void)media; (void)isVip; return 0; }
int PlayerDownloadGetLastSdkError(char **str) { *str = NULL; return 0; }
