/*
 * Stand-in for the Windows APIs the two programs P/Invoke (kernel32, wininet, user32), which do
 * not exist off Windows, and for the device maker's MANIFEST.dll and LoadConfig.dll. Mono maps
 * those DLL names to this library through the <dllmap> lines of each program's App.config. The
 * ini functions read and write the file for real, the network check asks whether this machine
 * has a network interface up, and window calls do nothing. The unit's manifest and config files
 * are read here as text: the manifest's first line is its map version, the config holds
 * name=value lines (screenWidth, screenHeight, GPS_Port, GPS_BaudRate, encryptID, volumeType).
 */
#include <ctype.h>
#include <ifaddrs.h>
#include <net/if.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/statvfs.h>

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = 0;
    return s;
}

/* A Windows path as this machine names it: '\\' separates folders there as '/' does. */
static const char *unix_path(const char *path, char *buf, size_t size)
{
    size_t i;
    for (i = 0; path[i] && i + 1 < size; i++) buf[i] = path[i] == '\\' ? '/' : path[i];
    buf[i] = 0;
    return buf;
}

static FILE *open_file(const char *path, const char *mode)
{
    char buf[4096];
    return fopen(unix_path(path, buf, sizeof buf), mode);
}

/* Reads the whole file; NULL when it can't be read. */
static char *read_all(const char *path)
{
    FILE *f = open_file(path, "rb");
    long n;
    char *buf;
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    fseek(f, 0, SEEK_SET);
    buf = malloc(n + 1);
    n = (long)fread(buf, 1, n, f);
    buf[n] = 0;
    fclose(f);
    return buf;
}

/* Is this line the header of the section? */
static int is_section(const char *line, const char *section)
{
    char tmp[1024], *t, *end;
    snprintf(tmp, sizeof tmp, "%s", line);
    t = trim(tmp);
    if (*t != '[' || !(end = strchr(t, ']'))) return 0;
    *end = 0;
    return strcasecmp(trim(t + 1), section) == 0;
}

/* Is this line "key=..." for the key? */
static int is_key(const char *line, const char *key)
{
    char tmp[1024], *eq;
    snprintf(tmp, sizeof tmp, "%s", line);
    if (!(eq = strchr(tmp, '='))) return 0;
    *eq = 0;
    return strcasecmp(trim(tmp), key) == 0;
}

/* The ini calls take turns, as Windows has them do within a process: a read never sees the file
 * half rewritten, and two writes never drop each other's keys. */
static pthread_mutex_t ini_lock = PTHREAD_MUTEX_INITIALIZER;

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *path)
{
    char *text, *line, *save = NULL;
    const char *found = def ? def : "";
    char value[1024] = "";
    int in = 0;
    pthread_mutex_lock(&ini_lock);
    text = read_all(path);
    if (text && section && key) {
        for (line = strtok_r(text, "\r\n", &save); line; line = strtok_r(NULL, "\r\n", &save)) {
            char *t = trim(line);
            if (*t == '[') { in = is_section(t, section); continue; }
            if (in && is_key(t, key)) {
                snprintf(value, sizeof value, "%s", trim(strchr(t, '=') + 1));
                found = value;
                break;
            }
        }
    }
    if (size > 0) {
        snprintf(ret, size, "%s", found);
        size = (int)strlen(ret);
    }
    pthread_mutex_unlock(&ini_lock);
    free(text);
    return size;
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    char *text, *line, *save = NULL;
    FILE *out;
    int in = 0, done = 0;
    if (!section) return 0;
    pthread_mutex_lock(&ini_lock);
    text = read_all(path);
    out = open_file(path, "wb");
    if (!out) { pthread_mutex_unlock(&ini_lock); free(text); return 0; }
    for (line = text ? strtok_r(text, "\r\n", &save) : NULL; line; line = strtok_r(NULL, "\r\n", &save)) {
        char *t = trim(line);
        if (*t == '[') {
            if (in && !done && key && value) { fprintf(out, "%s=%s\r\n", key, value); done = 1; }
            in = is_section(t, section);
            if (in && !key) continue;          /* a NULL key deletes the section */
        } else if (in) {
            if (!key) continue;
            if (is_key(t, key)) {
                if (value && !done) fprintf(out, "%s=%s\r\n", key, value);
                done = 1;                      /* a NULL value deletes the key */
                continue;
            }
        }
        fprintf(out, "%s\r\n", line);
    }
    if (!done && key && value) {
        if (!in) fprintf(out, "[%s]\r\n", section);
        fprintf(out, "%s=%s\r\n", key, value);
    }
    fclose(out);
    pthread_mutex_unlock(&ini_lock);
    free(text);
    return 1;
}

/* Connected when any interface but loopback is up. */
int InternetGetConnectedState(int *flags, int reserved)
{
    struct ifaddrs *list, *a;
    int up = 0;
    (void)reserved;
    if (flags) *flags = 0;
    if (getifaddrs(&list) != 0) return 0;
    for (a = list; a; a = a->ifa_next)
        if ((a->ifa_flags & IFF_UP) && (a->ifa_flags & IFF_RUNNING) && !(a->ifa_flags & IFF_LOOPBACK))
            up = 1;
    freeifaddrs(list);
    if (up && flags) *flags = 0x02; /* INTERNET_CONNECTION_LAN */
    return up;
}

int InternetSetCookie(const char *url, const char *name, const char *data)
{
    (void)url; (void)name; (void)data;
    return 1;
}

int GetDiskFreeSpaceEx(const char *dir, long long *avail, long long *total, long long *totalFree)
{
    struct statvfs s;
    char buf[4096];
    if (statvfs(unix_path(dir, buf, sizeof buf), &s) != 0) return 0;
    if (avail) *avail = (long long)s.f_bavail * s.f_frsize;
    if (total) *total = (long long)s.f_blocks * s.f_frsize;
    if (totalFree) *totalFree = (long long)s.f_bfree * s.f_frsize;
    return 1;
}

/* Window calls: nothing to do off Windows. */
int SendMessage(void *hwnd, int msg, int wParam, int lParam) { (void)hwnd; (void)msg; (void)wParam; (void)lParam; return 0; }
int ReleaseCapture(void) { return 1; }
int FlashWindow(void *hwnd, int invert) { (void)hwnd; (void)invert; return 1; }

/* UTF-16LE (as the code passes paths) to UTF-8, for ASCII-range paths and beyond. */
static void utf16_to_utf8(const unsigned char *in, char *out, size_t size)
{
    size_t o = 0;
    for (; (in[0] || in[1]) && o + 4 < size; in += 2) {
        unsigned c = in[0] | (in[1] << 8);
        if (c < 0x80) out[o++] = (char)c;
        else if (c < 0x800) { out[o++] = 0xC0 | (c >> 6); out[o++] = 0x80 | (c & 0x3F); }
        else { out[o++] = 0xE0 | (c >> 12); out[o++] = 0x80 | ((c >> 6) & 0x3F); out[o++] = 0x80 | (c & 0x3F); }
    }
    out[o] = 0;
}

/* MANIFEST.dll: the map version (the manifest's first line) into out as UTF-16LE, at most
 * 127 characters; returns its length, -99 when the manifest can't be read. */
long Cnv_GetManifest(const unsigned char *manifest_path, unsigned char *out_path)
{
    char path[1024], *text, *line, *end;
    size_t i;
    utf16_to_utf8(manifest_path, path, sizeof path);
    /* The caller's buffer holds the path with no terminating NUL: it ends with the file type. */
    if ((end = strstr(path, ".obdarex"))) end[8] = 0;
    if (!(text = read_all(path))) return -99;
    line = strtok(text, "\r\n");
    line = trim(line ? line : text);
    for (i = 0; line[i] && i < 127; i++) { out_path[2 * i] = (unsigned char)line[i]; out_path[2 * i + 1] = 0; }
    out_path[2 * i] = out_path[2 * i + 1] = 0;
    free(text);
    return (long)i;
}

/* LoadConfig.dll's record, laid out as the code's ConfigInfo. */
struct config_info {
    int screenWidth, screenHeight;
    char GPS_Port[8];
    int GPS_BaudRate, encryptID, volumeType;
};
static struct config_info config;

void *GetConfigInfo(const char *path)
{
    char *text = read_all(path), *line, *save = NULL;
    if (!text) return NULL;
    memset(&config, 0, sizeof config);
    for (line = strtok_r(text, "\r\n", &save); line; line = strtok_r(NULL, "\r\n", &save)) {
        char *eq = strchr(line, '='), *key, *value;
        if (!eq) continue;
        *eq = 0;
        key = trim(line);
        value = trim(eq + 1);
        if (!strcasecmp(key, "screenWidth")) config.screenWidth = atoi(value);
        else if (!strcasecmp(key, "screenHeight")) config.screenHeight = atoi(value);
        else if (!strcasecmp(key, "GPS_Port")) snprintf(config.GPS_Port, sizeof config.GPS_Port, "%s", value);
        else if (!strcasecmp(key, "GPS_BaudRate")) config.GPS_BaudRate = atoi(value);
        else if (!strcasecmp(key, "encryptID")) config.encryptID = atoi(value);
        else if (!strcasecmp(key, "volumeType")) config.volumeType = atoi(value);
    }
    free(text);
    return &config;
}

int SetConfigInfo(const char *path, const struct config_info *info)
{
    FILE *f = open_file(path, "wb");
    if (!f) return 1;
    fprintf(f, "screenWidth=%d\r\nscreenHeight=%d\r\nGPS_Port=%.8s\r\nGPS_BaudRate=%d\r\nencryptID=%d\r\nvolumeType=%d\r\n",
            info->screenWidth, info->screenHeight, info->GPS_Port, info->GPS_BaudRate, info->encryptID, info->volumeType);
    fclose(f);
    return 0;
}
