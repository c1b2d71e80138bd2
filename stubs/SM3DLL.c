/* Stand-in for the Smart3BT meter library libs\SM3DLL.dll (a USB device these machines lack).
 * It emulates one attached meter when WLC_EMULATED_METER=smart3bt: connect callback (15, 0x101),
 * firmware versions, a bootload with progress callbacks and a reboot, and the meter's stored test
 * logs in the TTestLogStruct layout, read from the text file named by WLC_SM3_LOGS, one log a line:
 * name,concentration,unit code,decimals,YYYY-MM-DD hh:mm:ss[,pm,b24] (a 24-hour clock without pm,b24) */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#if defined(__i386__)
#define CB_CALL __attribute__((stdcall)) /* the C# callback delegates are StdCall */
#else
#define CB_CALL
#endif
typedef void (CB_CALL *sm3_callback)(int cbCode, int cbVal);

typedef struct { /* TTestLogStruct, sequential layout */
    float Blank, Sample, Absorbance, Concentration, Transmittance;
    unsigned short LogNum;
    unsigned char WLChan, UnitCode, Decimals, unicode_size, TestNum;
    char TestName[40];
    unsigned char Year, Month, Day, Hour, Minute, Second, IsPm, Is24HourFormat;
} TTestLogStruct;

#define MAXLOGS 64
static sm3_callback cb;
static int fw = 0x0301;
static int blVersions[3] = { 0x0301, 0x0100, 0x0100 }; /* firmware, fonts, text held for bootload */
static TTestLogStruct logs[MAXLOGS];
static int numLogs;

static int attached(void)
{
    const char *m = getenv("WLC_EMULATED_METER");
    return m && strcmp(m, "smart3bt") == 0;
}

static void *connect_later(void *arg)
{
    usleep(500000);
    if (cb) cb(15, attached() ? 0x101 : 0);
    return NULL;
}

static void connect_async(void)
{
    pthread_t t;
    pthread_create(&t, NULL, connect_later, NULL);
    pthread_detach(t);
}

/* Reads the meter's log memory. */
int sm3_getTestLogs(void)
{
    const char *path = getenv("WLC_SM3_LOGS");
    FILE *f = path && attached() ? fopen(path, "r") : NULL;
    char line[256];
    int y, mo, d, h, mi, s, n;
    numLogs = 0;
    if (!f) return -1;
    while (numLogs < MAXLOGS && fgets(line, sizeof line, f)) {
        TTestLogStruct *l = &logs[numLogs];
        memset(l, 0, sizeof *l);
        n = sscanf(line, "%39[^,],%f,%hhu,%hhu,%d-%d-%d %d:%d:%d,%hhu,%hhu", l->TestName, &l->Concentration,
                   &l->UnitCode, &l->Decimals, &y, &mo, &d, &h, &mi, &s, &l->IsPm, &l->Is24HourFormat);
        if (n != 10 && n != 12) continue;
        l->LogNum = numLogs;
        l->Year = y - 2000; l->Month = mo; l->Day = d;
        l->Hour = h; l->Minute = mi; l->Second = s;
        if (n == 10) l->Is24HourFormat = 1;
        numLogs++;
    }
    fclose(f);
    return 0;
}

int sm3_initDevice(int handle) { if (!attached()) return -999; sm3_getTestLogs(); return 0; }
int sm3_destroyDevice(void) { cb = NULL; return 0; }
int sm3_rptFWVersion(void) { return fw; }
void *sm3_rptBootloadVersions(void) { return blVersions; }
int sm3_reportNextLogNum(void) { return numLogs; }
void *sm3_getTestLogAddress(int lognum) { return lognum >= 0 && lognum < numLogs ? &logs[lognum] : NULL; }

int sm3_setCallBackFunc(sm3_callback f)
{
    cb = f;
    if (attached()) connect_async();
    return 0;
}

/* Firmware, then fonts (6) and text (7), progress packed as total << 8 | step. */
int sm3_startBootload(void)
{
    if (!attached() || !cb) return -999;
    for (int p = 0; p <= 100; p += 50) { cb(3, p); usleep(100000); }
    for (int i = 1; i <= 2; i++) cb(6, 2 << 8 | i);
    for (int i = 1; i <= 2; i++) cb(7, 2 << 8 | i);
    fw = blVersions[0];
    cb(4, 0);
    return 0;
}

int sm3_updateZeroEEPROM(void)
{
    if (cb) cb(5, 0);
    return 0;
}

/* The meter drops off the bus and enumerates again. */
int sm3_reboot(void)
{
    if (cb) cb(15, 0);
    connect_async();
    return 0;
}

void sm3_handleDeviceMessage(void *eventData)
{
    if (cb) cb(15, attached() ? 0x101 : 0);
}
