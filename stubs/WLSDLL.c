/* Stand-in for the SpinClassic meter library libs\WLSDLL.dll (a USB device these machines lack).
 * It emulates one attached meter when WLC_EMULATED_METER=spinclassic: connect callback (15, 257),
 * firmware versions, the motor status block (lid closed), a full-single scan whose 48 readings
 * are read from the text file named by WLC_WLS_READINGS (numbers separated by spaces, commas or
 * lines), and a bootload with progress and done callbacks. Results are computed by the C# discs. */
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
typedef void (CB_CALL *wls_callback)(int cbCode, int cbVal);

#pragma pack(push, 1)
typedef struct { /* TDLLStatusData: bytes 0..11, Switches at 12, speeds at 16 and 18, 49 bytes */
    unsigned char Direction, Started, Stopped, SpdMode, PMWVal, SeekBoost, Error, State,
        SpeedConstant, Decelerate, VoltMon, TicksToLock;
    int Switches; /* bit 0x04: lid open */
    short CurSpeed, AvgTachValue;
    unsigned char rest[29];
} TDLLStatusData;
#pragma pack(pop)

static wls_callback cb;
static int fw = 0x0203, blfw = 0x0203; /* running firmware, firmware held by the bootloader */
static int leds;
static TDLLStatusData status = { .Stopped = 1 };
static int wells[48];
static int wellsReady;

static int attached(void)
{
    const char *m = getenv("WLC_EMULATED_METER");
    return m && strcmp(m, "spinclassic") == 0;
}

/* The meter enumerates a moment after the driver is set up, as a USB device does. */
static void *connect_later(void *arg)
{
    usleep(500000);
    if (cb) cb(15, attached() ? 257 : 0);
    return NULL;
}

static void connect_async(void)
{
    pthread_t t;
    pthread_create(&t, NULL, connect_later, NULL);
    pthread_detach(t);
}

int wls_initDevice(int handle) { return attached() ? 0 : -999; }
int wls_destroyDevice(void) { cb = NULL; return 0; }
int wls_rptFWVersion(void) { return fw; }
int wls_rptBootloadVersion(void) { return blfw; }
int wls_reportBadStatusCount(void) { return 0; }
int wls_setLEDs(int l) { leds = l; return 0; }
void *wls_getMotorData(void) { return &status; }

int wls_setCallBackFunc(wls_callback f)
{
    cb = f;
    if (attached()) connect_async();
    return 0;
}

int wls_spin(int speed)
{
    status.CurSpeed = status.AvgTachValue = (short)(speed > 32767 ? 32767 : speed);
    status.Started = 1;
    status.Stopped = 0;
    return 0;
}

int wls_stop(void)
{
    status.CurSpeed = status.AvgTachValue = 0;
    status.Started = 0;
    status.Stopped = 1;
    return 0;
}

/* One scan of the 48 wells (4 LEDs x 12 wells); non-zero when the readings can't be had. */
int wls_fullSingle(void)
{
    const char *path = getenv("WLC_WLS_READINGS");
    FILE *f = path ? fopen(path, "r") : NULL;
    int n = 0;
    memset(wells, 0, sizeof wells);
    if (f) {
        while (n < 48 && fscanf(f, " %d%*[ ,;\t\r\n]", &wells[n]) == 1) n++;
        fclose(f);
    }
    wellsReady = 1;
    return (attached() && leds && n == 48) ? 0 : -1;
}

void *wls_getWellData(void) { return wellsReady ? wells : NULL; }

/* Flashes the bootloader's firmware: progress, done, then the meter restarts and reconnects. */
int wls_startBootload(void)
{
    if (!attached() || !cb) return -999;
    for (int p = 0; p <= 100; p += 25) { cb(3, p); usleep(100000); }
    fw = blfw;
    cb(4, 0);
    connect_async();
    return 0;
}

/* Device arrival/removal from the service manager: report the meter's presence again. */
void wls_handleDeviceMessage(void *eventData)
{
    if (cb) cb(15, attached() ? 257 : 0);
}
