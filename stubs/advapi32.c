/* Stand-in for advapi32's RegisterServiceCtrlHandlerEx (the Windows service manager, which these
 * machines lack; mono-service drives the service instead). It keeps the service's handler and
 * returns a status handle for it. When WLC_SCM_EVENTS names a FIFO, a thread reads lines from it
 * and calls the handler as the service manager would: "arrival" and "removal" send
 * SERVICE_CONTROL_DEVICEEVENT with DBT_DEVICEARRIVAL / DBT_DEVICEREMOVECOMPLETE, "stop" sends
 * SERVICE_CONTROL_STOP and then ends the process, as a Windows service process ends once stopped. */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#if defined(__i386__)
#define CB_CALL __attribute__((stdcall)) /* the C# handler delegate is StdCall */
#else
#define CB_CALL
#endif
typedef int (CB_CALL *handler_ex)(int control, int eventType, void *eventData, void *context);

/* The values Service1 declares. */
enum { SERVICE_CONTROL_STOP = 0x1, SERVICE_CONTROL_DEVICEEVENT = 0xB,
    DBT_DEVICEARRIVAL = 0x8000, DBT_DEVICEREMOVECOMPLETE = 0x8004 };

static handler_ex handler;
static void *handlerContext;

/* Reads the FIFO line by line; it is opened again after each writer closes it. */
static void *read_events(void *path)
{
    char line[64];
    FILE *f;
    while ((f = fopen(path, "r"))) {
        while (fgets(line, sizeof line, f)) {
            line[strcspn(line, "\r\n")] = 0;
            if (strcmp(line, "arrival") == 0)
                handler(SERVICE_CONTROL_DEVICEEVENT, DBT_DEVICEARRIVAL, NULL, handlerContext);
            else if (strcmp(line, "removal") == 0)
                handler(SERVICE_CONTROL_DEVICEEVENT, DBT_DEVICEREMOVECOMPLETE, NULL, handlerContext);
            else if (strcmp(line, "stop") == 0) {
                handler(SERVICE_CONTROL_STOP, 0, NULL, handlerContext);
                exit(0);
            }
        }
        fclose(f);
    }
    return NULL;
}

void *RegisterServiceCtrlHandlerEx(const char *serviceName, handler_ex cbex, void *context)
{
    if (!serviceName || !cbex) return NULL;
    handler = cbex;
    handlerContext = context;
    char *events = getenv("WLC_SCM_EVENTS");
    if (events) {
        pthread_t t;
        pthread_create(&t, NULL, read_events, events);
        pthread_detach(t);
    }
    return (void *)&handler;
}
