/*
 * Transport stand-in for a serial line: loaded with LD_PRELOAD, it lets Mono's SerialPort open a
 * path that is a UNIX socket (the ExpoM-ELF device stand-in listens on one) as if it were a tty.
 * open() on such a path connects to the socket; the tty-only calls on that descriptor (termios
 * get/set, modem lines, the custom baud rate's serial ioctls, break, drain) succeed without
 * doing anything, and an input flush drops the bytes waiting in the socket. read, write, poll and
 * FIONREAD work on sockets as they are. Every other descriptor is passed on untouched.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <stdarg.h>
#include <string.h>
#include <sys/ioctl.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <sys/un.h>
#include <termios.h>
#include <unistd.h>
#include <linux/serial.h>

#define MAX_FD 4096
static char is_line[MAX_FD];

static int line(int fd) { return fd >= 0 && fd < MAX_FD && is_line[fd]; }

static int open_socket(const char *path, int flags)
{
    struct sockaddr_un addr;
    int fd = socket(AF_UNIX, SOCK_STREAM | SOCK_CLOEXEC, 0);
    if (fd < 0) return -1;
    memset(&addr, 0, sizeof addr);
    addr.sun_family = AF_UNIX;
    strncpy(addr.sun_path, path, sizeof addr.sun_path - 1);
    if (connect(fd, (struct sockaddr *)&addr, sizeof addr) < 0) { close(fd); return -1; }
    if (flags & O_NONBLOCK) fcntl(fd, F_SETFL, O_NONBLOCK);
    if (fd < MAX_FD) is_line[fd] = 1;
    return fd;
}

static int open_any(const char *name, const char *path, int flags, mode_t mode)
{
    struct stat st;
    if (path && stat(path, &st) == 0 && S_ISSOCK(st.st_mode)) return open_socket(path, flags);
    int (*real)(const char *, int, ...) = (int (*)(const char *, int, ...))dlsym(RTLD_NEXT, name);
    return real(path, flags, mode);
}

int open(const char *path, int flags, ...)
{
    va_list ap; va_start(ap, flags); mode_t mode = va_arg(ap, int); va_end(ap);
    return open_any("open", path, flags, mode);
}

int open64(const char *path, int flags, ...)
{
    va_list ap; va_start(ap, flags); mode_t mode = va_arg(ap, int); va_end(ap);
    return open_any("open64", path, flags, mode);
}

int close(int fd)
{
    static int (*real)(int);
    if (!real) real = (int (*)(int))dlsym(RTLD_NEXT, "close");
    if (fd >= 0 && fd < MAX_FD) is_line[fd] = 0;
    return real(fd);
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap; va_start(ap, request); void *arg = va_arg(ap, void *); va_end(ap);
    if (!real) real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    if (line(fd) && request != FIONREAD && request != FIONBIO) {
        if (request == TIOCMGET || request == TIOCOUTQ) *(int *)arg = 0;
        if (request == TIOCGSERIAL) memset(arg, 0, sizeof(struct serial_struct));
        return 0;
    }
    return real(fd, request, arg);
}

int tcgetattr(int fd, struct termios *t)
{
    static int (*real)(int, struct termios *);
    if (!real) real = (int (*)(int, struct termios *))dlsym(RTLD_NEXT, "tcgetattr");
    if (line(fd)) { memset(t, 0, sizeof *t); return 0; }
    return real(fd, t);
}

int tcsetattr(int fd, int actions, const struct termios *t)
{
    static int (*real)(int, int, const struct termios *);
    if (!real) real = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    return line(fd) ? 0 : real(fd, actions, t);
}

int tcflush(int fd, int queue)
{
    static int (*real)(int, int);
    if (!real) real = (int (*)(int, int))dlsym(RTLD_NEXT, "tcflush");
    if (!line(fd)) return real(fd, queue);
    if (queue == TCIFLUSH || queue == TCIOFLUSH) {
        char buf[4096];
        while (recv(fd, buf, sizeof buf, MSG_DONTWAIT) > 0) ;
    }
    return 0;
}

int tcdrain(int fd)
{
    static int (*real)(int);
    if (!real) real = (int (*)(int))dlsym(RTLD_NEXT, "tcdrain");
    return line(fd) ? 0 : real(fd);
}

int tcsendbreak(int fd, int duration)
{
    static int (*real)(int, int);
    if (!real) real = (int (*)(int, int))dlsym(RTLD_NEXT, "tcsendbreak");
    return line(fd) ? 0 : real(fd, duration);
}
