/*
 * Stand-in part of the light board. A pseudo-terminal has no modem lines, so it refuses the
 * ioctls that Mono's SerialPort.Open uses to set DTR and RTS. Loaded with LD_PRELOAD, this lets
 * TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC succeed (with no lines set) on a terminal that
 * refuses them; every other call goes to the real ioctl unchanged.
 *     gcc -shared -fPIC -o modemlines.so modemlines.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...) = 0;
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result < 0 && (errno == ENOTTY || errno == EINVAL) &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
