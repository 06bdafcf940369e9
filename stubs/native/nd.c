/* Stand-in for the native network diagnosis library of NDCollect.cs (QV_DLL_NAME there): no probes are sent, each report is empty. */
#include <string.h>

void NDInit(void) {}

static int empty(char *result, int len)
{
    if (result && len > 0) result[0] = 0;
    return 0;
}

int NDPing(const char *url, int cnt, char *result, int len, const char *addtionMsg)
{ (void)url; (void)cnt; (void)addtionMsg; return empty(result, len); }

int NDNSLookUp(const char *url, int iptype, int timeout, int getsip, char *result, int len, const char *addtionMsg)
{ (void)url; (void)iptype; (void)timeout; (void)getsip; (void)addtionMsg; return empty(result, len); }

int NDTraceRoute(const char *url, char *result, int len, const char *addtionMsg)
{ (void)url; (void)addtionMsg; return empty(result, len); }
