/* Stand-in for the native video request library of DordatorVideoManager.cs (QV_DLL_NAME): HTTP requests to the server stand-in; key getters return none. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>
#include <netdb.h>
#include <sys/socket.h>
#include <sys/time.h>

typedef struct {
    const char *url;
    const char *header;
    const char *method;
    const char *payload;
    int st;
    char *respPtr;
} qv_request_param;

/* Error codes as the program's callers read them (0 ok, 11 network unreachable, 13 request timed out). */
enum { QV_OK = 0, QV_BAD_URL = 3, QV_NO_HOST = 11, QV_NO_CONNECT = 11, QV_SEND = 11, QV_RECV = 11, QV_TIMEOUT = 13 };

void *qvReleaseCStr(char *p) { free(p); return NULL; }

/* The keys are hidden values of the real library: none here. */
void *qvGetLanlarioEncryptKey(void) { return NULL; }
void *qvGetLanlarioLiveChatSignKey(void) { return NULL; }
void *qvGetPassportRsaPublicKey(void) { return NULL; }
void *qvGetSportRsaPrivateKey(int release) { (void)release; return NULL; }
void *qvGetSportAesKey(int release) { (void)release; return NULL; }
void *qvGetSportLiveChatSignKey(const char *agentType) { (void)agentType; return NULL; }
void *qvGetDecrypKey(void) { return NULL; }
long long qvGetIvgVideoSigned_s1(void) { return 0; }
void *qvGetIvgVideoSigned_s2(void) { return NULL; }
void *qvGetIvgVideoSigned_key(void) { return NULL; }

typedef struct { char *p; size_t n, cap; } buf_t;

static void put(buf_t *b, const char *s, size_t n)
{
    if (b->n + n + 1 > b->cap) {
        b->cap = (b->n + n + 1) * 2;
        b->p = realloc(b->p, b->cap);
    }
    memcpy(b->p + b->n, s, n);
    b->n += n;
    b->p[b->n] = 0;
}
static void puts_(buf_t *b, const char *s) { put(b, s, strlen(s)); }

/* Path and query of url ("" when it has none); spaces are sent encoded. */
static void url_path(buf_t *b, const char *url)
{
    const char *p = strstr(url, "://");
    p = p ? strchr(p + 3, '/') : url;
    if (!p || !*p) { puts_(b, "/"); return; }
    size_t end = strlen(p);
    while (end > 0 && p[end - 1] == ' ') end--;
    for (size_t i = 0; i < end; i++) {
        if (p[i] == ' ') puts_(b, "%20");
        else put(b, p + i, 1);
    }
}

/* The caller's headers come as a flat JSON object: each pair with a string value becomes a header
   line; a pair whose value is not a string (null) is left out. */
static const char *json_string(buf_t *b, const char *p)
{
    p++;
    while (*p && *p != '"') {
        if (*p == '\\' && p[1]) p++;
        put(b, p++, 1);
    }
    return *p ? p + 1 : p;
}

static void json_headers(buf_t *b, const char *json)
{
    const char *p = json;
    while (p && (p = strchr(p, '"')) != NULL) {
        buf_t line = {0};
        p = json_string(&line, p);
        puts_(&line, ": ");
        while (*p == ' ' || *p == ':') p++;
        if (*p == '"') {
            p = json_string(&line, p);
            puts_(b, line.p);
            puts_(b, "\r\n");
        } else {
            p += strcspn(p, ",}");
        }
        free(line.p);
    }
}

static int connect_to(const char *host, const char *port)
{
    struct addrinfo hints = {0}, *res, *ai;
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, port, &hints, &res) != 0) return -QV_NO_HOST;
    int fd = -1;
    for (ai = res; ai; ai = ai->ai_next) {
        fd = socket(ai->ai_family, ai->ai_socktype, ai->ai_protocol);
        if (fd < 0) continue;
        struct timeval tv = { 15, 0 };
        setsockopt(fd, SOL_SOCKET, SO_RCVTIMEO, &tv, sizeof tv);
        setsockopt(fd, SOL_SOCKET, SO_SNDTIMEO, &tv, sizeof tv);
        if (connect(fd, ai->ai_addr, ai->ai_addrlen) == 0) break;
        close(fd);
        fd = -1;
    }
    freeaddrinfo(res);
    return fd < 0 ? -QV_NO_CONNECT : fd;
}

/* Decodes a chunked body in place; returns its length. */
static size_t dechunk(char *s, size_t n)
{
    size_t in = 0, out = 0;
    while (in < n) {
        char *end;
        size_t len = strtoul(s + in, &end, 16);
        char *nl = strstr(end, "\r\n");
        if (!nl || len == 0) break;
        in = (nl - s) + 2;
        if (in + len > n) len = n - in;
        memmove(s + out, s + in, len);
        out += len;
        in += len + 2;
    }
    s[out] = 0;
    return out;
}

/* Sends the request to the server named by STANDIN_SERVER_URL, keeping the url's path and query. */
int qvRequest(qv_request_param *param)
{
    param->st = 0;
    param->respPtr = NULL;
    if (!param->url || !*param->url) return QV_BAD_URL;
    const char *base = getenv("STANDIN_SERVER_URL");
    if (!base || !*base) return QV_NO_HOST;

    char host[256] = "", port[16] = "80";
    const char *h = strstr(base, "://");
    h = h ? h + 3 : base;
    size_t hl = strcspn(h, ":/");
    if (hl >= sizeof host) return QV_BAD_URL;
    memcpy(host, h, hl);
    host[hl] = 0;
    if (h[hl] == ':') snprintf(port, sizeof port, "%.*s", (int)strcspn(h + hl + 1, "/"), h + hl + 1);

    int post = param->method && strcasecmp(param->method, "post") == 0;
    const char *payload = param->payload ? param->payload : "";
    buf_t req = {0};
    puts_(&req, post ? "POST " : "GET ");
    url_path(&req, param->url);
    if (!post && *payload) {
        puts_(&req, strchr(req.p, '?') ? "&" : "?");
        puts_(&req, payload);
    }
    puts_(&req, " HTTP/1.1\r\nHost: ");
    puts_(&req, host);
    puts_(&req, ":");
    puts_(&req, port);
    puts_(&req, "\r\nConnection: close\r\n");
    if (param->header) json_headers(&req, param->header);
    if (post) {
        char len[64];
        if (!param->header || !strstr(param->header, "Content-Type"))
            puts_(&req, "Content-Type: application/x-www-form-urlencoded\r\n");
        snprintf(len, sizeof len, "Content-Length: %zu\r\n", strlen(payload));
        puts_(&req, len);
    }
    puts_(&req, "\r\n");
    if (post) puts_(&req, payload);

    int fd = connect_to(host, port);
    if (fd < 0) { free(req.p); return -fd; }
    size_t sent = 0;
    while (sent < req.n) {
        ssize_t k = send(fd, req.p + sent, req.n - sent, MSG_NOSIGNAL);
        if (k <= 0) { free(req.p); close(fd); return QV_SEND; }
        sent += k;
    }
    free(req.p);

    buf_t resp = {0};
    char chunk[8192];
    for (;;) {
        ssize_t k = recv(fd, chunk, sizeof chunk, 0);
        if (k == 0) break;
        if (k < 0) { free(resp.p); close(fd); return QV_TIMEOUT; }
        put(&resp, chunk, k);
    }
    close(fd);
    if (!resp.p || strncmp(resp.p, "HTTP/", 5) != 0) { free(resp.p); return QV_RECV; }
    char *sp = strchr(resp.p, ' ');
    param->st = sp ? atoi(sp + 1) : 0;
    char *body = strstr(resp.p, "\r\n\r\n");
    if (!body) { free(resp.p); return QV_RECV; }
    *body = 0;
    body += 4;
    size_t n = resp.n - (body - resp.p);
    int chunked = 0;
    for (char *l = strstr(resp.p, "\r\n"); l; l = strstr(l + 2, "\r\n"))
        if (strncasecmp(l + 2, "Transfer-Encoding:", 18) == 0 && strstr(l + 2, "chunked")) chunked = 1;
    if (chunked) n = dechunk(body, n);
    char *out = malloc(n + 1);
    memcpy(out, body, n);
    out[n] = 0;
    free(resp.p);
    param->respPtr = out;
    return QV_OK;
}
