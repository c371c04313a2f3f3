/* Stand-in for the Windows user32.dll, built as libuser32.so so that Mono finds it beside
   the program. It stands for the active window: SendInput applies the keystrokes it is sent
   (Unicode characters, Backspace, Enter) to a text buffer, which stub_read_text hands out. */
#include <stdint.h>
#include <string.h>

#define KEYEVENTF_KEYUP   0x0002
#define KEYEVENTF_UNICODE 0x0004
#define VK_BACK   0x08
#define VK_RETURN 0x0D

typedef struct {
    uint16_t wVk;
    uint16_t wScan;
    uint32_t dwFlags;
    uint32_t time;
    uintptr_t dwExtraInfo;
} KEYBDINPUT;

typedef struct {
    uint32_t type;
    KEYBDINPUT ki; /* the union starts at the pointer's alignment, as in INPUT */
} INPUT_HEAD;

static uint16_t text[65536];
static int length;
static int input_blocked;

uint32_t SendInput(uint32_t count, const unsigned char *inputs, int size)
{
    if (input_blocked)
        return 0;
    for (uint32_t i = 0; i < count; i++) {
        const INPUT_HEAD *in = (const INPUT_HEAD *)(inputs + (size_t)i * size);
        if (in->type != 1 || (in->ki.dwFlags & KEYEVENTF_KEYUP))
            continue;
        if (in->ki.dwFlags & KEYEVENTF_UNICODE) {
            if (length < 65536) text[length++] = in->ki.wScan;
        } else if (in->ki.wVk == VK_BACK) {
            if (length > 0) length--;
        } else if (in->ki.wVk == VK_RETURN) {
            if (length < 65536) text[length++] = '\n';
        }
    }
    return count;
}

/* Copies the window's text (UTF-16, at most max units); returns its length. */
int stub_read_text(uint16_t *buffer, int max)
{
    int n = length < max ? length : max;
    memcpy(buffer, text, n * sizeof(uint16_t));
    return n;
}

void stub_clear_text(void)
{
    length = 0;
}

/* The window refuses input (as one with higher rights does): SendInput then sends nothing. */
void stub_block_input(int blocked)
{
    input_blocked = blocked;
}
