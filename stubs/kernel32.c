/* Stand-in for the three kernel32 functions that ReadIni and CParaMeter call, built as
 * libkernel32.so for Mono away from Windows. The profile calls read and write the INI file
 * (UTF-8 text; strings arrive as UTF-16, '\' in the path is read as '/'); GlobalMemoryStatusEx
 * fills total and available physical memory from /proc/meminfo. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef uint16_t wchar16;

typedef struct {
    uint32_t dwLength, dwMemoryLoad;
    uint64_t ullTotalPhys, ullAvailPhys, ullTotalPageFile, ullAvailPageFile;
    uint64_t ullTotalVirtual, ullAvailVirtual, ullAvailExtendedVirtual;
} MEMORYSTATUSEX;

/* Where a key stands in the file: its value's bytes, or where a new key of its section goes. */
typedef struct {
    size_t value_start, value_end, insert_at;
} place;

static char *to_utf8(const wchar16 *s)
{
    size_t n = 0, i;
    char *out, *p;
    if (!s)
        return NULL;
    while (s[n])
        n++;
    out = p = malloc(n * 3 + 1);
    for (i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        if (c < 0x80) {
            *p++ = c;
        } else if (c < 0x800) {
            *p++ = 0xC0 | c >> 6;
            *p++ = 0x80 | (c & 0x3F);
        } else if (c < 0x10000) {
            *p++ = 0xE0 | c >> 12;
            *p++ = 0x80 | (c >> 6 & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        } else {
            *p++ = 0xF0 | c >> 18;
            *p++ = 0x80 | (c >> 12 & 0x3F);
            *p++ = 0x80 | (c >> 6 & 0x3F);
            *p++ = 0x80 | (c & 0x3F);
        }
    }
    *p = 0;
    return out;
}

/* Copies len bytes of UTF-8 into buf as UTF-16, cut to size - 1 characters; returns the count. */
static int to_utf16(const char *s, size_t len, wchar16 *buf, int size)
{
    const unsigned char *p = (const unsigned char *)s, *end = p + len;
    int n = 0;
    while (p < end) {
        uint32_t c = *p++;
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (extra)
            c &= 0x3F >> extra;
        while (extra-- > 0 && p < end)
            c = c << 6 | (*p++ & 0x3F);
        if (n + (c >= 0x10000 ? 2 : 1) > size - 1)
            break;
        if (c >= 0x10000) {
            buf[n++] = 0xD800 + ((c - 0x10000) >> 10);
            buf[n++] = 0xDC00 + ((c - 0x10000) & 0x3FF);
        } else {
            buf[n++] = c;
        }
    }
    buf[n] = 0;
    return n;
}

static char *file_path(const wchar16 *path)
{
    char *p, *s = to_utf8(path);
    for (p = s; *p; p++)
        if (*p == '\\')
            *p = '/';
    return s;
}

/* The whole file, or an empty text when it is missing. */
static char *read_file(const char *path, size_t *len)
{
    FILE *f = fopen(path, "rb");
    char *data;
    *len = 0;
    if (!f)
        return calloc(1, 1);
    fseek(f, 0, SEEK_END);
    *len = ftell(f);
    fseek(f, 0, SEEK_SET);
    data = malloc(*len + 1);
    *len = fread(data, 1, *len, f);
    fclose(f);
    return data;
}

static void trim(const char *data, size_t *start, size_t *end)
{
    while (*start < *end && (data[*start] == ' ' || data[*start] == '\t'))
        (*start)++;
    while (*end > *start && strchr(" \t\r", data[*end - 1]))
        (*end)--;
}

static int same(const char *data, size_t start, size_t end, const char *name)
{
    return end - start == strlen(name) && strncasecmp(data + start, name, end - start) == 0;
}

/* Returns 2 when the key is in the section, 1 when only the section is, 0 when neither is.
 * Sections and keys are matched without regard to case. */
static int find(const char *data, size_t len, const char *section, const char *key, place *at)
{
    size_t line = 0;
    int found = 0, in_section = 0;
    while (line < len) {
        const char *nl = memchr(data + line, '\n', len - line);
        size_t next = nl ? (size_t)(nl - data) + 1 : len;
        size_t start = line, end = nl ? (size_t)(nl - data) : len;
        trim(data, &start, &end);
        if (end - start >= 2 && data[start] == '[' && data[end - 1] == ']') {
            size_t name_start = start + 1, name_end = end - 1;
            trim(data, &name_start, &name_end);
            in_section = same(data, name_start, name_end, section);
            if (in_section) {
                found = 1;
                at->insert_at = next;
            }
        } else if (in_section && end > start) {
            const char *eq = memchr(data + start, '=', end - start);
            at->insert_at = next;
            if (eq) {
                size_t key_start = start, key_end = eq - data;
                trim(data, &key_start, &key_end);
                if (same(data, key_start, key_end, key)) {
                    at->value_start = eq - data + 1;
                    at->value_end = end;
                    trim(data, &at->value_start, &at->value_end);
                    return 2;
                }
            }
        }
        line = next;
    }
    return found;
}

int GetPrivateProfileString(const wchar16 *section, const wchar16 *key, const wchar16 *def,
                            wchar16 *retVal, int size, const wchar16 *filePath)
{
    char *path = file_path(filePath), *sec = to_utf8(section), *k = to_utf8(key), *d = to_utf8(def);
    size_t len;
    char *data = read_file(path, &len);
    place at;
    int count = 0;
    if (size > 0) {
        if (find(data, len, sec, k, &at) == 2)
            count = to_utf16(data + at.value_start, at.value_end - at.value_start, retVal, size);
        else
            count = to_utf16(d ? d : "", d ? strlen(d) : 0, retVal, size);
    }
    free(path), free(sec), free(k), free(d), free(data);
    return count;
}

/* Replaces the key's value, or adds the key at the end of its section; a missing section is
 * added at the end of the file, with no blank line before it. */
long WritePrivateProfileString(const wchar16 *section, const wchar16 *key, const wchar16 *val,
                               const wchar16 *filePath)
{
    char *path = file_path(filePath), *sec = to_utf8(section), *k = to_utf8(key), *v = to_utf8(val);
    size_t len;
    char *data = read_file(path, &len);
    place at;
    int found = find(data, len, sec, k, &at);
    FILE *f = fopen(path, "wb");
    if (f) {
        if (found == 2) {
            fwrite(data, 1, at.value_start, f);
            fputs(v, f);
            fwrite(data + at.value_end, 1, len - at.value_end, f);
        } else {
            size_t insert_at = found ? at.insert_at : len;
            fwrite(data, 1, insert_at, f);
            if (insert_at > 0 && data[insert_at - 1] != '\n')
                fputc('\n', f);
            if (!found)
                fprintf(f, "[%s]\n", sec);
            fprintf(f, "%s=%s\n", k, v);
            fwrite(data + insert_at, 1, len - insert_at, f);
        }
        fclose(f);
    }
    free(path), free(sec), free(k), free(v), free(data);
    return f != NULL;
}

int GlobalMemoryStatusEx(MEMORYSTATUSEX *status)
{
    FILE *f = fopen("/proc/meminfo", "r");
    char name[64];
    unsigned long long kb;
    if (!f)
        return 0;
    while (fscanf(f, "%63s %llu kB", name, &kb) == 2) {
        if (strcmp(name, "MemTotal:") == 0)
            status->ullTotalPhys = kb * 1024;
        else if (strcmp(name, "MemAvailable:") == 0)
            status->ullAvailPhys = kb * 1024;
    }
    fclose(f);
    return 1;
}
