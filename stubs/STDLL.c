/*
 * Stand-in for libs\STDLL.dll, the USB library of the touch-screen spin meter that
 * SpinTouchDevice drives (mapped to libSTDLL.so by WaterLinkConnectServerDevices.dll.config).
 * It emulates one attached meter when WLC_EMULATED_METER=spintouch, else it reports no meter.
 * The meter holds its firmware and fill (font, text, image) versions, and flashes the newer
 * bundled ones with progress callbacks; a reboot drops and reconnects it. Callback codes: 3/6/7/8
 * progress (firmware, fonts, texts, images), 15 connection change (0x101 connected), 16
 * plug-and-play registration. Its stored tests, in the _Test layout, are read at init from the
 * text file named by WLC_ST_LOGS, one test a line (up to 12 results):
 *   YYYY-MM-DD hh:mm:ss,pm,b24,disc,sample,type,value,decimals[,type,value,decimals...]
 * A scan's 72 readings (rows 390, 525, 428, 568, 470, 635 nm x 12 wells) are read from the file
 * named by WLC_ST_READINGS (numbers separated by spaces, commas or lines).
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#if defined(__i386__)
#define ST_CALL __attribute__((stdcall))
#else
#define ST_CALL
#endif
typedef void (ST_CALL *st_callback)(int cbCode, int cbVal);

typedef struct __attribute__((packed)) { uint8_t TestType, Decimals; float Value; } TTestResult;
typedef struct { uint8_t year, month, day, hr, min, sec, pm, b24; } TTestTime;
typedef struct __attribute__((packed)) {
    uint32_t startsig;
    TTestResult TestResult[12];
    TTestTime TestTime;
    uint8_t ValidResults, DiscType, Sanitizer;
    uint32_t endsig;
} _Test;
typedef struct { int32_t Fonts, Texts, Images, BGFonts, BGTexts, BGImages; } TSpinTouchFillVersions;
typedef struct { uint16_t row390[12], row525[12], row428[12], row568[12], row470[12], row635[12]; } TouchFullSingle;

enum { BOOTLOADER = 0x01, FIRMWARE = 0x02, TEXT = 0x04, FONT = 0x08, IMAGES = 0x10 };
enum { ee_NextLogNum = 11, ee_NULL = 31 };
#define SIG_START 0x54534554u   /* record bounds as the meter writes them */
#define SIG_END 0x444E4554u
#define MAX_LOGS 16

/* The meter: its memory survives init/destroy, as a real meter's does. */
static struct {
    int fw;
    TSpinTouchFillVersions fill;
    uint8_t eeprom[ee_NULL][2];   /* each setting as low and high byte */
    _Test log[MAX_LOGS];
} meter;
static int meter_made;
/* The bundled images this library would flash. */
static const int bundled_fw = (1 << 8) | 12;
static TSpinTouchFillVersions bundled_fill = { 7, 5, 9, 0, 0, 0 };

static volatile st_callback callback;
static int attached;
static _Test host_log[MAX_LOGS];   /* copies read by st_getTestLogs */
static int host_count;
static TSpinTouchFillVersions fill_report;
static TouchFullSingle scan;
static int scan_ready;

static void call(int code, int val)
{
    st_callback cb = callback;
    if (cb) cb(code, val);
}

static int meter_named(void)
{
    const char *m = getenv("WLC_EMULATED_METER");
    return m && 0 == strcmp(m, "spintouch");
}

static void set_log_count(int n)
{
    meter.eeprom[ee_NextLogNum][0] = n & 0xFF;
    meter.eeprom[ee_NextLogNum][1] = (n >> 8) & 0xFF;
}

/* A meter as shipped: older firmware and fonts than bundled. */
static void make_meter(void)
{
    meter.fw = (1 << 8) | 9;
    meter.fill = (TSpinTouchFillVersions){ 6, 5, 9, 0, 0, 0 };
    meter_made = 1;
}

/* The meter's stored tests: the lines of the file named by WLC_ST_LOGS, none without it. */
static void read_tests(void)
{
    const char *path = getenv("WLC_ST_LOGS");
    FILE *f = path ? fopen(path, "r") : NULL;
    char line[512];
    int n = 0;
    while (f && n < MAX_LOGS && fgets(line, sizeof line, f)) {
        _Test *r = &meter.log[n];
        TTestTime *t = &r->TestTime;
        int year, used, k = 0;
        float value;
        memset(r, 0, sizeof *r);
        if (sscanf(line, "%d-%hhu-%hhu %hhu:%hhu:%hhu,%hhu,%hhu,%hhu,%hhu%n", &year, &t->month, &t->day,
                   &t->hr, &t->min, &t->sec, &t->pm, &t->b24, &r->DiscType, &r->Sanitizer, &used) != 10) continue;
        for (char *p = line + used; k < 12 && sscanf(p, ",%hhu,%f,%hhu%n", &r->TestResult[k].TestType,
                                                     &value, &r->TestResult[k].Decimals, &used) == 3; p += used)
            r->TestResult[k++].Value = value;
        t->year = year - 2000;
        r->ValidResults = k;
        r->startsig = SIG_START;
        r->endsig = SIG_END;
        n++;
    }
    if (f) fclose(f);
    set_log_count(n);
}

int st_initDevice(int handle)
{
    (void)handle;
    if (!meter_made) make_meter();
    read_tests();
    attached = meter_named();
    host_count = 0;
    return 0;
}

int st_destroyDevice(void)
{
    callback = 0;
    return 0;
}

int st_setCallBackFunc(st_callback cb)
{
    callback = cb;
    call(16, 2);
    if (attached) call(15, 0x101);
    return 0;
}

/* Windows device arrival/removal: look again whether the meter is attached. */
void st_handleDeviceMessage(void *eventData)
{
    (void)eventData;
    int now = meter_named();
    if (now == attached) return;
    attached = now;
    call(15, attached ? 0x101 : 0);
}

int st_rptFWVersion(void) { return attached ? meter.fw : 0; }
int st_rptBootloadVersion(void) { return bundled_fw; }

TSpinTouchFillVersions *st_rptFillVersions(void)
{
    if (attached) fill_report = meter.fill;
    else memset(&fill_report, 0, sizeof fill_report);
    return &fill_report;
}

TSpinTouchFillVersions *st_rptBootloadFillVersions(void) { return &bundled_fill; }

int st_getEEPROMValue(int index)
{
    if (!attached || index < 0 || index >= ee_NULL) return -1;
    return meter.eeprom[index][0] | (meter.eeprom[index][1] << 8);
}

/* Reads the stored tests from the meter into the library. Returns the number read. */
int st_getTestLogs(void)
{
    host_count = 0;
    if (!attached) return 0;
    int n = st_getEEPROMValue(ee_NextLogNum);
    for (; host_count < n && host_count < MAX_LOGS; host_count++)
        host_log[host_count] = meter.log[host_count];
    return host_count;
}

_Test *st_getTestLogAddress(int lognum)
{
    return (lognum >= 0 && lognum < host_count) ? &host_log[lognum] : NULL;
}

/* Writes one part in blocks, reporting (blocks << 8 | done) after each. */
static void flash(int code, int blocks, int *version, int target)
{
    for (int b = 1; b <= blocks; b++) {
        usleep(20000);
        call(code, code == 3 ? (100 * b) / blocks : (blocks << 8) | b);
    }
    *version = target;
}

int st_startBootload(int flags)
{
    if (!attached) return -999;
    if (flags & FIRMWARE) flash(3, 10, &meter.fw, bundled_fw);
    if (flags & FONT) flash(6, 8, &meter.fill.Fonts, bundled_fill.Fonts);
    if (flags & TEXT) flash(7, 4, &meter.fill.Texts, bundled_fill.Texts);
    if (flags & IMAGES) flash(8, 6, &meter.fill.Images, bundled_fill.Images);
    return 0;
}

static void *restart(void *arg)
{
    (void)arg;
    usleep(100000);
    attached = 0;
    call(15, 0);
    usleep(300000);
    attached = meter_named();
    if (attached) call(15, 0x101);
    return NULL;
}

int st_reboot(void)
{
    pthread_t t;
    if (!attached) return -999;
    if (pthread_create(&t, NULL, restart, NULL)) return -1;
    pthread_detach(t);
    return 0;
}

/* One scan of the twelve wells under the six LEDs; non-zero when the readings can't be had. */
int st_fullSingle(void)
{
    uint16_t *rows[6] = { scan.row390, scan.row525, scan.row428, scan.row568, scan.row470, scan.row635 };
    const char *path = getenv("WLC_ST_READINGS");
    FILE *f = path && attached ? fopen(path, "r") : NULL;
    int n = 0;
    scan_ready = 0;
    if (!attached) return -999;
    if (f) {
        while (n < 72 && fscanf(f, " %hu%*[ ,;\t\r\n]", &rows[n / 12][n % 12]) == 1) n++;
        fclose(f);
    }
    if (n != 72) return -1;
    scan_ready = 1;
    return 0;
}

TouchFullSingle *st_getWellData(void) { return scan_ready ? &scan : NULL; }
