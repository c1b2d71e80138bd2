/* Stand-in for advapi32's RegisterServiceCtrlHandlerEx (the Windows service manager, which these
 * machines lack; mono-service drives the service instead). It keeps the service's handler and
 * returns a status handle for it. */
#include <stddef.h>

typedef int (*handler_ex)(int control, int eventType, void *eventData, void *context);

static handler_ex handler;
static void *handlerContext;

void *RegisterServiceCtrlHandlerEx(const char *serviceName, handler_ex cbex, void *context)
{
    if (!serviceName || !cbex) return NULL;
    handler = cbex;
    handlerContext = context;
    return (void *)&handler;
}
