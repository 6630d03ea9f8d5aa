/*
 * Modem-line stand-in for a pty used as a serial port (stubs/, not part of the SDK).
 * Mono's SerialPort sets DTR and RTS when it opens a port, and a pty refuses those ioctls.
 * Loaded with LD_PRELOAD, this makes TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC succeed, only
 * where the real call fails with ENOTTY; every other call goes to the real ioctl unchanged.
 * Build: gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (real_ioctl == 0) {
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    }
    result = real_ioctl(fd, request, arg);
    if (result < 0 && errno == ENOTTY
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET) {
            *(int *)arg = 0;
        }
        return 0;
    }
    return result;
}
