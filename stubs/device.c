/*
 * Stand-in, not part of the product: a plain stand-in for the brake controller ("BremsCtrl") and
 * its display ("Plattform"), which do not exist here. It makes a pseudo-terminal pair, links one
 * end as COM<n> in the working folder (Mono's SerialPort opens "COM<n>" as that path) and answers
 * the tool's frames and text lines from its own state, as shared/device.md describes.
 *
 * usage: device <n> [bootloader revision] [table version]
 */
#define _GNU_SOURCE
#include <errno.h>
#include <math.h>
#include <poll.h>
#include <pty.h>
#include <signal.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

#define STX 0x02
#define ETX 0x03
#define DLE 0x10

/* flash areas: brake application and calibration as word addresses, display image as bytes */
#define BRAKE_APP_END 0x1E00
#define BRAKE_CAL_END 0x1F00
#define DISPLAY_START 0x8000
#define DISPLAY_END 0x80000

enum area { AREA_NONE, AREA_BRAKE_APP, AREA_BRAKE_CAL, AREA_DISPLAY, AREA_TABLE };

static int master_fd;
static char link_name[32];
static int verbose;

/* settings */
static int boot_revision = 3400;
static int table_version = 5;

/* device state */
static int app_running = 1;
static uint32_t serial_number = 0xFFFFFFFFu;
static int imax_saved = 2400, imax_test = 2400;
static int ikorr_saved = 1000, ikorr_test = 1000;
static uint16_t brake_flash[0x2000];
static uint8_t display_flash[DISPLAY_END];
static uint8_t cal_table[1024];
static int cal_length;
static enum area erased_area = AREA_NONE;
static int brake_power;
static double temperature = 25.0, temperature_time;
static uint16_t setup_words[4];
static int brake_level;
static int rower_sample, rower_strokes;

static uint16_t crc16(uint16_t crc, const uint8_t *bytes, int count)
{
    for (int i = 0; i < count; i++) {
        crc ^= (uint16_t)(bytes[i] << 8);
        for (int bit = 0; bit < 8; bit++)
            crc = (crc & 0x8000) ? (uint16_t)((crc << 1) ^ 0x1021) : (uint16_t)(crc << 1);
    }
    return crc;
}

static double now(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec + ts.tv_nsec / 1e9;
}

static void write_all(const uint8_t *bytes, int count)
{
    while (count > 0) {
        ssize_t n = write(master_fd, bytes, count);
        if (n < 0) {
            if (errno == EINTR || errno == EAGAIN)
                continue;
            return;
        }
        bytes += n;
        count -= n;
    }
}

static int word_at(const uint8_t *data, int pos) { return data[pos] << 8 | data[pos + 1]; }

static uint32_t long_at(const uint8_t *data, int pos)
{
    return (uint32_t)word_at(data, pos) << 16 | (uint32_t)word_at(data, pos + 2);
}

static int put_word(uint8_t *data, int pos, int value)
{
    data[pos] = (uint8_t)(value >> 8);
    data[pos + 1] = (uint8_t)value;
    return pos + 2;
}

/* Sends one frame: STX, packet number, command, length, data, CRC high/low, ETX, escaped. */
static void reply(int packet_nr, int cmd, const uint8_t *data, int length)
{
    uint8_t plain[256], raw[520];
    int n = 0, m = 0;
    plain[n++] = STX;
    plain[n++] = (uint8_t)packet_nr;
    plain[n++] = (uint8_t)cmd;
    plain[n++] = (uint8_t)length;
    memcpy(plain + n, data, length);
    n += length;
    uint16_t crc = crc16(0, plain, n);
    plain[n++] = (uint8_t)(crc >> 8);
    plain[n++] = (uint8_t)crc;
    raw[m++] = STX;
    for (int i = 1; i < n; i++) {
        if (plain[i] == STX || plain[i] == ETX || plain[i] == DLE) {
            raw[m++] = DLE;
            raw[m++] = plain[i] ^ 0x20;
        } else
            raw[m++] = plain[i];
    }
    raw[m++] = ETX;
    if (verbose)
        fprintf(stderr, "device: reply %02X packet %d, %d bytes\n", cmd, packet_nr, length);
    write_all(raw, m);
}

static void reply_words(int packet_nr, int cmd, int count, const int *words)
{
    uint8_t data[128];
    for (int i = 0; i < count; i++)
        put_word(data, 2 * i, words[i]);
    reply(packet_nr, cmd, data, 2 * count);
}

static void reply_word(int packet_nr, int cmd, int word) { reply_words(packet_nr, cmd, 1, &word); }

/* The temperature moves towards 25 degrees plus a tenth of the brake power, with 3 s lag. */
static int current_temperature(void)
{
    double t = now();
    double target = 25.0 + brake_power / 10.0;
    temperature += (target - temperature) * (1.0 - exp(-(t - temperature_time) / 3.0));
    temperature_time = t;
    return (int)lround(temperature);
}

static void reply_text_entry(int packet_nr, int index, int offset, int size, const char *fallback)
{
    uint8_t data[64];
    int n = put_word(data, 0, index);
    if (cal_length >= offset + size) {
        for (int i = 0; i < size && cal_table[offset + i]; i++)
            data[n++] = cal_table[offset + i];
    } else {
        memcpy(data + n, fallback, strlen(fallback));
        n += (int)strlen(fallback);
    }
    reply(packet_nr, 0x17, data, n);
}

static void info_values(int packet_nr, int index)
{
    switch (index) {
    case 0: {
        int words[] = { 0, table_version, 1, 0, 25, 600, 1000, 0, 1 };
        reply_words(packet_nr, 0x17, 9, words);
        break;
    }
    case 1: /* product name: the stored table's 14-character name, else the device's own */
        reply_text_entry(packet_nr, 1, 1, 14, "Stand-in");
        break;
    case 2:
        reply_text_entry(packet_nr, 2, 15, 20, "Stand-in device");
        break;
    case 3: {
        int words[] = { 3, 1, 4, 250, 100, 50, 20, 16, 8 };
        reply_words(packet_nr, 0x17, 9, words);
        break;
    }
    }
}

/* One poll of the rower: header words, then the next samples of a simulated rowing cycle. */
static void rower_status(int packet_nr)
{
    static const int stroke_shape[] = { 32, 180, 104, 81, 69, 60, 54, 50, 48, 45, 43, 42, 42, 41, 43, 47, 52, 59, 69, 86 };
    const int shape_length = sizeof stroke_shape / sizeof stroke_shape[0];
    uint8_t data[128];
    int header[] = { 0, rower_strokes, 24, 150 + brake_level, 300 + brake_level, 1300, 4000, 60,
                     10 * rower_strokes, 4 * brake_level, 500, brake_level };
    int n = 0;
    for (int i = 0; i < 12; i++)
        n = put_word(data, n, header[i]);
    for (int i = 0; i < 8; i++) {
        int pos = rower_sample++ % shape_length;
        if (pos == 0)
            rower_strokes++;
        n = put_word(data, n, stroke_shape[pos]);
        if (setup_words[0] & 1)
            n = put_word(data, n, 0x1000 | ((4 * brake_level + 10 * pos) & 0x0FFF));
        if (setup_words[0] & 2)
            n = put_word(data, n, 0x2000 | (600 / stroke_shape[pos] & 0x0FFF));
    }
    reply(packet_nr, 0x06, data, n);
}

static uint16_t image_crc(void)
{
    if (erased_area == AREA_DISPLAY)
        return crc16(0, display_flash + DISPLAY_START, DISPLAY_END - DISPLAY_START);
    return crc16(0, (const uint8_t *)brake_flash, sizeof brake_flash);
}

static void erase_block(int area, int options)
{
    if (area == 0xB001 && options == 1) {
        for (int a = BRAKE_APP_END; a < BRAKE_CAL_END; a++)
            brake_flash[a] = 0xFFFF;
        erased_area = AREA_BRAKE_CAL;
    } else if (area == 0xB001) {
        for (int a = 0; a < BRAKE_APP_END; a++)
            brake_flash[a] = 0xFFFF;
        erased_area = AREA_BRAKE_APP;
    } else if (area == 0xB00D) {
        memset(display_flash + DISPLAY_START, 0xFF, DISPLAY_END - DISPLAY_START);
        erased_area = AREA_DISPLAY;
    } else if (area == 0xCAB0) {
        cal_length = 0;
        erased_area = AREA_TABLE;
    }
}

/* 32-bit form [addr32, count16, bytes] for the display, 16-bit form [addr16, words] else. */
static int write_data_block(const uint8_t *data, int length)
{
    if (erased_area == AREA_DISPLAY) {
        if (length < 6)
            return 254;
        uint32_t addr = long_at(data, 0);
        int count = word_at(data, 4);
        if (count != length - 6 || addr < DISPLAY_START || addr + count > DISPLAY_END)
            return 254;
        memcpy(display_flash + addr, data + 6, count);
        return 0;
    }
    if (length < 2)
        return 254;
    int addr = word_at(data, 0), words = (length - 2) / 2;
    int low = erased_area == AREA_BRAKE_CAL ? BRAKE_APP_END : 0;
    int high = erased_area == AREA_BRAKE_CAL ? BRAKE_CAL_END : erased_area == AREA_BRAKE_APP ? BRAKE_APP_END : 0;
    if (addr < low || addr + words > high)
        return 254;
    for (int i = 0; i < words; i++)
        brake_flash[addr + i] = (uint16_t)(data[2 + 2 * i] | data[3 + 2 * i] << 8);
    return 0;
}

static void handle_request(int packet_nr, int cmd, const uint8_t *data, int length)
{
    if (verbose)
        fprintf(stderr, "device: request %02X packet %d, %d bytes\n", cmd, packet_nr, length);
    switch (cmd) {
    case 0x00: { /* SetBrakePwr -> StatusErgo */
        current_temperature();
        brake_power = length >= 2 ? (int16_t)word_at(data, 0) : 0;
        current_temperature();
        int da = brake_power * 4 > 1023 ? 1023 : brake_power * 4;
        int words[] = { brake_power, da, 60, 0, 2 * brake_power, 0, brake_power, brake_level, 0 };
        reply_words(packet_nr, 0x04, 9, words);
        break;
    }
    case 0x05: /* SetBrakeLevel, the rower control line -> StatusRower */
        if (length >= 4)
            brake_level = data[1];
        rower_status(packet_nr);
        break;
    case 0x08: {
        int words[] = { boot_revision, 2, 1, 4711, app_running };
        reply_words(packet_nr, 0x09, 5, words);
        break;
    }
    case 0x12: {
        int words[] = { 60, 0, current_temperature(), 2400, 512, 100 };
        reply_words(packet_nr, 0x13, 6, words);
        break;
    }
    case 0x16:
        info_values(packet_nr, length >= 2 ? word_at(data, 0) : 0);
        break;
    case 0x18: {
        int words[4];
        for (int i = 0; i < 4; i++)
            words[i] = setup_words[i] = (uint16_t)(2 * i + 1 < length ? word_at(data, 2 * i) : 0);
        reply_words(packet_nr, 0x19, 4, words);
        break;
    }
    case 0x28:
        reply_word(packet_nr, 0x29, 1);
        break;
    case 0x30:
        if (length >= 2)
            imax_test = word_at(data, 0);
        reply_word(packet_nr, 0x31, imax_test);
        break;
    case 0x32:
        reply_word(packet_nr, 0x31, imax_saved);
        break;
    case 0x33:
        imax_saved = imax_test;
        reply_word(packet_nr, 0x33, 0);
        break;
    case 0x34:
        if (length >= 2)
            ikorr_test = word_at(data, 0);
        reply_word(packet_nr, 0x35, ikorr_test);
        break;
    case 0x36:
        reply_word(packet_nr, 0x35, ikorr_saved);
        break;
    case 0x37:
        ikorr_saved = ikorr_test;
        reply_word(packet_nr, 0x37, 0);
        break;
    case 0x38: {
        uint8_t d[4] = { serial_number >> 24, serial_number >> 16, serial_number >> 8, serial_number };
        reply(packet_nr, 0x39, d, 4);
        break;
    }
    case 0x40:
        if (length >= 4)
            serial_number = long_at(data, 0);
        reply_word(packet_nr, 0x40, 0);
        break;
    case 0x41:
        for (int i = 0; i < length && cal_length < (int)sizeof cal_table; i++)
            cal_table[cal_length++] = data[i];
        reply_word(packet_nr, 0x41, 0);
        break;
    case 0xF0: /* Reset: the announcement carries packet number 0, then the bootloader runs */
        app_running = 0;
        reply(0, 0xF0, NULL, 0);
        break;
    case 0xF1:
        erase_block(length >= 2 ? word_at(data, 0) : 0, length >= 4 ? word_at(data, 2) : 0);
        reply_word(packet_nr, 0xF1, 0);
        break;
    case 0xF2:
        reply_word(packet_nr, 0xF2, write_data_block(data, length));
        break;
    case 0xF3:
        if (app_running)
            reply_word(packet_nr, 0xF3, 1);
        else {
            int crc = image_crc();
            int words[] = { crc, crc };
            app_running = 1;
            reply_words(packet_nr, 0xF3, 2, words);
        }
        break;
    case 0xFE:
    case 0xFF:
        reply(packet_nr, cmd, NULL, 0);
        break;
    }
}

/* frame = STX, packet, command, length [, length high], data, CRC high, CRC low (unescaped, no ETX) */
static void handle_frame(const uint8_t *frame, int count)
{
    if (count < 6)
        return;
    int header = 4, length = frame[3];
    if (length & 0x80) {
        length = (length & 0x7F) + (frame[4] + 1) * 128;
        header = 5;
    }
    if (header + length + 2 != count) {
        fprintf(stderr, "device: wrong frame length %d\n", count);
        return;
    }
    uint16_t crc = crc16(0, frame, count - 2);
    if (crc != (frame[count - 2] << 8 | frame[count - 1])) {
        fprintf(stderr, "device: wrong CRC\n");
        return;
    }
    handle_request(frame[1], frame[2], frame + header, length);
}

static void handle_text(const char *line)
{
    char answer[300];
    if (verbose)
        fprintf(stderr, "device: text '%s'\n", line);
    int n = snprintf(answer, sizeof answer, "OK %s\n", line);
    write_all((const uint8_t *)answer, n);
}

static void stop(int signal_number)
{
    (void)signal_number;
    unlink(link_name);
    _exit(0);
}

int main(int argc, char **argv)
{
    if (argc < 2) {
        fprintf(stderr, "usage: device <n> [bootloader revision] [table version]\n");
        return 2;
    }
    if (argc > 2)
        boot_revision = atoi(argv[2]);
    if (argc > 3)
        table_version = atoi(argv[3]);
    verbose = getenv("DEVICE_VERBOSE") != NULL;
    memset(brake_flash, 0xFF, sizeof brake_flash);
    memset(display_flash, 0xFF, sizeof display_flash);
    temperature_time = now();

    int slave_fd;
    char slave_name[128];
    if (openpty(&master_fd, &slave_fd, slave_name, NULL, NULL) != 0) {
        perror("openpty");
        return 1;
    }
    struct termios tio;
    tcgetattr(slave_fd, &tio);
    cfmakeraw(&tio);
    tcsetattr(slave_fd, TCSANOW, &tio);
    /* the slave stays open here too, so the master never sees a hang-up while the tool reopens */
    snprintf(link_name, sizeof link_name, "COM%s", argv[1]);
    unlink(link_name);
    if (symlink(slave_name, link_name) != 0) {
        perror("symlink");
        return 1;
    }
    signal(SIGTERM, stop);
    signal(SIGINT, stop);
    signal(SIGHUP, stop);
    fprintf(stderr, "device: %s -> %s, bootloader r%d, table version %d\n", link_name, slave_name, boot_revision, table_version);

    static uint8_t frame[2048];
    char text[256];
    int frame_length = 0, in_frame = 0, escaped = 0, text_length = 0;
    for (;;) {
        uint8_t buffer[1024];
        struct pollfd pfd = { master_fd, POLLIN, 0 };
        if (poll(&pfd, 1, 1000) <= 0)
            continue;
        ssize_t count = read(master_fd, buffer, sizeof buffer);
        if (count <= 0) {
            usleep(10000);
            continue;
        }
        for (int i = 0; i < count; i++) {
            uint8_t b = buffer[i];
            if (b == STX) {
                in_frame = 1;
                escaped = 0;
                frame_length = 0;
                frame[frame_length++] = b;
            } else if (!in_frame) {
                if (b == '\n' || b == '\r') {
                    text[text_length] = 0;
                    if (text_length > 0)
                        handle_text(text);
                    text_length = 0;
                } else if (text_length < (int)sizeof text - 1)
                    text[text_length++] = (char)b;
            } else if (b == ETX) {
                in_frame = 0;
                handle_frame(frame, frame_length);
            } else if (escaped) {
                escaped = 0;
                if (frame_length < (int)sizeof frame)
                    frame[frame_length++] = b ^ 0x20;
            } else if (b == DLE)
                escaped = 1;
            else if (frame_length < (int)sizeof frame)
                frame[frame_length++] = b;
        }
    }
}
