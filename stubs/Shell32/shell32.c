/*
 * Stand-in for the SHChangeNotify call of Windows' Shell32.dll, which is not here. Built into
 * libShell32.so, where Mono finds it for DllImport("Shell32.dll"). It writes each notification,
 * its event id and its path, to standard error: the record of what Explorer would be told to
 * redraw.
 */
#include <stdint.h>
#include <stdio.h>

#define SHCNF_PATHW 0x0005

/* Writes a zero-ended UTF-16 string as UTF-8. */
static void write_utf16(const uint16_t *text)
{
    for (; *text; text++) {
        uint32_t c = *text;
        if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (*++text - 0xDC00);
        }
        if (c < 0x80) {
            fputc((int)c, stderr);
        } else if (c < 0x800) {
            fputc(0xC0 | (c >> 6), stderr);
            fputc(0x80 | (c & 0x3F), stderr);
        } else if (c < 0x10000) {
            fputc(0xE0 | (c >> 12), stderr);
            fputc(0x80 | ((c >> 6) & 0x3F), stderr);
            fputc(0x80 | (c & 0x3F), stderr);
        } else {
            fputc(0xF0 | (c >> 18), stderr);
            fputc(0x80 | ((c >> 12) & 0x3F), stderr);
            fputc(0x80 | ((c >> 6) & 0x3F), stderr);
            fputc(0x80 | (c & 0x3F), stderr);
        }
    }
}

int SHChangeNotify(int eventId, int flags, const void *item1, const void *item2)
{
    (void)item2;
    fprintf(stderr, "SHChangeNotify event 0x%08x", (unsigned)eventId);
    if ((flags & 0xFF) == SHCNF_PATHW && item1 != NULL) {
        fputs(" path ", stderr);
        write_utf16((const uint16_t *)item1);
    }
    fputc('\n', stderr);
    fflush(stderr);
    return 0;
}
