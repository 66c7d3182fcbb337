/*
 * Stand-in: modem-line shim for pseudo-terminals (preloaded with LD_PRELOAD).
 * Mono's SerialPort.Open sets the RTS and DTR lines; a pseudo-terminal has no modem lines, so the
 * ioctl fails with ENOTTY. This library answers the modem-line calls (TIOCMBIS, TIOCMBIC,
 * TIOCMSET, TIOCMGET) with success on such a device; every other call goes to the real ioctl.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY && isatty(fd) &&
        (request == TIOCMBIS || request == TIOCMBIC || request == TIOCMSET || request == TIOCMGET))
    {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        errno = 0;
        return 0;
    }

    return result;
}
