/*
 * Stand-in for the Windows spooler (winspool.drv) and for the card printer behind it, for
 * running JalriVan under Mono on Linux. Built as libwinspool.drv.so beside JalriVan.exe; it
 * exports only the spooler calls the project makes.
 *
 * Printers are folders under $WINSPOOL_DIR, named as the printer. In a printer's folder:
 *   <value>.value  one driver setting (GetPrinterData/SetPrinterData): 4 bytes type, then data;
 *   printer.txt    the printer: key=value lines the user writes (firmware, serial, ip, mask,
 *                  mac, status: the status byte it answers, 0 when absent) and the settings
 *                  the commands change (energy, erasetype, erasearea, material);
 *   flash.bin      the flash image that the bootloader programmed.
 * A printer whose printer.txt is gone is switched off: WritePrinter fails.
 * The bytes written are the printer's command stream; each query queues its answer, computed
 * from printer.txt, and ReadPrinter returns it. Unknown commands get no answer. After ESC $R
 * the printer runs its bootloader, which speaks AVR109 (set address, block load, exit).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <sys/stat.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_MORE_DATA 234
#define MAX_KEYS 16
#define QUEUE_SIZE 65536

typedef struct {
    char dir[4096];
    int bootloader;
    long address; /* bootloader's byte address */
    unsigned char queue[QUEUE_SIZE];
    int queued;
} Printer;

typedef struct {
    char key[MAX_KEYS][32];
    char value[MAX_KEYS][64];
    int count;
} State;

static void path_of(const Printer *p, const char *name, char *out, size_t size)
{
    snprintf(out, size, "%s/%s", p->dir, name);
}

static void load_state(const Printer *p, State *s)
{
    char file[4200], line[128];
    path_of(p, "printer.txt", file, sizeof file);
    s->count = 0;
    FILE *f = fopen(file, "r");
    if (!f) return;
    while (s->count < MAX_KEYS && fgets(line, sizeof line, f)) {
        char *eq = strchr(line, '=');
        if (!eq) continue;
        *eq = 0;
        line[strcspn(line, "\r\n")] = 0;
        eq[1 + strcspn(eq + 1, "\r\n")] = 0;
        snprintf(s->key[s->count], sizeof s->key[0], "%.31s", line);
        snprintf(s->value[s->count], sizeof s->value[0], "%.63s", eq + 1);
        s->count++;
    }
    fclose(f);
}

static const char *get(const State *s, const char *key, const char *fallback)
{
    for (int i = 0; i < s->count; i++)
        if (strcmp(s->key[i], key) == 0) return s->value[i];
    return fallback;
}

/* Sets one key of printer.txt and writes the file back. */
static void set_state(const Printer *p, const char *key, const char *value, int length)
{
    State s;
    char file[4200];
    int i;
    load_state(p, &s);
    for (i = 0; i < s.count && strcmp(s.key[i], key) != 0; i++) {}
    if (i == s.count) {
        if (s.count == MAX_KEYS) return;
        snprintf(s.key[s.count++], sizeof s.key[0], "%s", key);
    }
    snprintf(s.value[i], sizeof s.value[0], "%.*s", length, value);
    path_of(p, "printer.txt", file, sizeof file);
    FILE *f = fopen(file, "w");
    if (!f) return;
    for (i = 0; i < s.count; i++) fprintf(f, "%s=%s\n", s.key[i], s.value[i]);
    fclose(f);
}

static void answer(Printer *p, const void *data, int length)
{
    if (p->queued + length > QUEUE_SIZE) return;
    memcpy(p->queue + p->queued, data, length);
    p->queued += length;
}

/* Answers a text padded with spaces or cut to length. */
static void answer_text(Printer *p, const char *text, int length)
{
    char buf[64];
    snprintf(buf, sizeof buf, "%-*.*s", length, length, text);
    answer(p, buf, length);
}

/* Answers an address such as 192.0.2.10 as 4 bytes. */
static void answer_address(Printer *p, const char *text)
{
    unsigned a = 0, b = 0, c = 0, d = 0;
    sscanf(text, "%u.%u.%u.%u", &a, &b, &c, &d);
    unsigned char bytes[4] = { a, b, c, d };
    answer(p, bytes, 4);
}

static int starts(const unsigned char *cmd, int length, const char *prefix)
{
    int n = strlen(prefix);
    return length >= n && memcmp(cmd, prefix, n) == 0;
}

/* Writes one block into flash.bin at the current address; bytes never written read 0xFF. */
static void program_flash(Printer *p, const unsigned char *data, int size)
{
    char file[4200];
    path_of(p, "flash.bin", file, sizeof file);
    FILE *f = fopen(file, "r+b");
    if (!f) f = fopen(file, "w+b");
    if (!f) return;
    fseek(f, 0, SEEK_END);
    for (long end = ftell(f); end < p->address; end++) fputc(0xFF, f);
    fseek(f, p->address, SEEK_SET);
    fwrite(data, 1, size, f);
    fclose(f);
    p->address += size;
}

/* The bootloader: one AVR109 command; returns the bytes it used. */
static int bootloader_command(Printer *p, const unsigned char *cmd, int length)
{
    const unsigned char ok = '\r', unknown = '?';
    switch (cmd[0]) {
    case 0x1B:
        return 1;
    case 'A':
        if (length < 3) return length;
        p->address = ((cmd[1] << 8) | cmd[2]) * 2L;
        answer(p, &ok, 1);
        return 3;
    case 'B': {
        if (length < 4) return length;
        int size = (cmd[1] << 8) | cmd[2];
        if (cmd[3] != 'F' || length < 4 + size) {
            answer(p, &unknown, 1);
            return length;
        }
        program_flash(p, cmd + 4, size);
        answer(p, &ok, 1);
        return 4 + size;
    }
    case 'E':
        p->bootloader = 0;
        answer(p, &ok, 1);
        return 1;
    default:
        answer(p, &unknown, 1);
        return 1;
    }
}

/* The printer's application: one command; returns the bytes it used. */
static int printer_command(Printer *p, const unsigned char *cmd, int length)
{
    State s;
    char text[32];
    load_state(p, &s);
    if (cmd[0] == 0x1A) {
        unsigned char status = (unsigned char)atoi(get(&s, "status", "0"));
        answer(p, &status, 1);
        return 1;
    }
    if (cmd[0] != 0x1B) return 1;
    cmd++;
    length--;
    if (starts(cmd, length, "a")) {
        answer_text(p, get(&s, "firmware", ""), 10);
        return 2;
    }
    if (starts(cmd, length, "%oS")) {
        answer_text(p, get(&s, "serial", ""), 10);
        return 4;
    }
    if (starts(cmd, length, "%oI")) {
        answer_address(p, get(&s, "ip", "0.0.0.0"));
        return 4;
    }
    if (starts(cmd, length, "%oN")) {
        answer_address(p, get(&s, "mask", "0.0.0.0"));
        return 4;
    }
    if (starts(cmd, length, "%oM")) {
        answer_text(p, get(&s, "mac", ""), 12);
        return 4;
    }
    if (starts(cmd, length, "$op")) {
        answer_text(p, get(&s, "energy", "+000"), 4);
        return 4;
    }
    if (starts(cmd, length, "$Op") && length >= 7) {
        set_state(p, "energy", (const char *)cmd + 3, 4);
        return 8;
    }
    if ((starts(cmd, length, "L1") || starts(cmd, length, "L2")) && length >= 14) {
        set_state(p, "erasetype", (const char *)cmd + 1, 1);
        set_state(p, "erasearea", (const char *)cmd + 2, 12);
        return 15;
    }
    if (starts(cmd, length, "L3") && length >= 14) {
        snprintf(text, sizeof text, "%.1s%.12s", get(&s, "erasetype", "0"), get(&s, "erasearea", "000100960999"));
        answer_text(p, text, 13);
        return 15;
    }
    if (starts(cmd, length, "%m")) {
        answer_text(p, get(&s, "material", "1"), 1);
        return 3;
    }
    if (starts(cmd, length, "%M") && length >= 3) {
        set_state(p, "material", (const char *)cmd + 2, 1);
        return 4;
    }
    if (starts(cmd, length, "$R")) {
        p->bootloader = 1;
        return 3;
    }
    /* Unknown: skipped up to the next command. */
    int used = 1;
    while (used < length + 1 && cmd[used - 1] != 0x1B && cmd[used - 1] != 0x1A) used++;
    return used;
}

int OpenPrinter(const char *name, void **handle, void *defaults)
{
    struct stat st;
    const char *root = getenv("WINSPOOL_DIR");
    *handle = NULL;
    if (!root || !name) return 0;
    Printer *p = calloc(1, sizeof *p);
    snprintf(p->dir, sizeof p->dir, "%s/%s", root, name);
    if (stat(p->dir, &st) != 0 || !S_ISDIR(st.st_mode)) {
        free(p);
        return 0;
    }
    *handle = p;
    return 1;
}

int ClosePrinter(void *handle)
{
    free(handle);
    return handle != NULL;
}

uint32_t GetPrinterData(void *handle, const char *name, uint32_t *type, unsigned char *data, uint32_t size, uint32_t *needed)
{
    char file[4200];
    unsigned char buf[4096];
    if (!handle) return ERROR_INVALID_HANDLE;
    snprintf(file, sizeof file, "%s/%s.value", ((Printer *)handle)->dir, name);
    FILE *f = fopen(file, "rb");
    if (!f) return ERROR_FILE_NOT_FOUND;
    size_t length = fread(buf, 1, sizeof buf, f);
    fclose(f);
    if (length < 4) return ERROR_FILE_NOT_FOUND;
    memcpy(type, buf, 4);
    *needed = length - 4;
    if (size < *needed) return ERROR_MORE_DATA;
    memcpy(data, buf + 4, *needed);
    return 0;
}

uint32_t SetPrinterData(void *handle, const char *name, uint32_t type, const unsigned char *data, uint32_t size)
{
    char file[4200];
    if (!handle) return ERROR_INVALID_HANDLE;
    snprintf(file, sizeof file, "%s/%s.value", ((Printer *)handle)->dir, name);
    FILE *f = fopen(file, "wb");
    if (!f) return ERROR_FILE_NOT_FOUND;
    fwrite(&type, 4, 1, f);
    fwrite(data, 1, size, f);
    fclose(f);
    return 0;
}

int WritePrinter(void *handle, const unsigned char *data, int32_t length, int32_t *written)
{
    Printer *p = handle;
    struct stat st;
    char file[4200];
    *written = 0;
    if (!p) return 0;
    path_of(p, "printer.txt", file, sizeof file);
    if (stat(file, &st) != 0) return 0;
    for (int i = 0; i < length;)
        i += p->bootloader ? bootloader_command(p, data + i, length - i) : printer_command(p, data + i, length - i);
    *written = length;
    return 1;
}

int ReadPrinter(void *handle, unsigned char *data, int32_t length, int32_t *read)
{
    Printer *p = handle;
    *read = 0;
    if (!p) return 0;
    int n = p->queued < length ? p->queued : length;
    memcpy(data, p->queue, n);
    memmove(p->queue, p->queue + n, p->queued - n);
    p->queued -= n;
    *read = n;
    return 1;
}
