/* Stand-in for the Windows kernel32.dll under Mono, built as libkernel32.so beside the tests:
   GetDiskFreeSpaceExW answers from statvfs for the folder it is given (a UTF-16 path). */
#include <stdint.h>
#include <sys/statvfs.h>

int GetDiskFreeSpaceExW(const uint16_t *path, uint64_t *freeForUser, uint64_t *total, uint64_t *totalFree)
{
    char utf8[4096];
    int n = 0;
    for (; *path && n < (int)sizeof(utf8) - 4; path++) {
        uint16_t c = *path;
        if (c < 0x80) {
            utf8[n++] = (char)c;
        } else if (c < 0x800) {
            utf8[n++] = (char)(0xC0 | (c >> 6));
            utf8[n++] = (char)(0x80 | (c & 0x3F));
        } else {
            utf8[n++] = (char)(0xE0 | (c >> 12));
            utf8[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            utf8[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    utf8[n] = 0;
    struct statvfs st;
    if (statvfs(utf8, &st) != 0)
        return 0;
    *freeForUser = (uint64_t)st.f_bavail * st.f_frsize;
    *total = (uint64_t)st.f_blocks * st.f_frsize;
    *totalFree = (uint64_t)st.f_bfree * st.f_frsize;
    return 1;
}
