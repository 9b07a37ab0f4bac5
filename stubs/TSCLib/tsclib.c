/*
 * Stand-in for TSCLib.dll, the label printer maker's Windows DLL (not served by any registry).
 * Built as libTSCLib.so, which Mono loads for [DllImport("TSCLib.dll")]. Instead of printing, it
 * appends the TSPL commands it is sent, one per line, to "<printer name>.prn" in the folder named by
 * the environment variable TSCLIB_DIR (default: the current folder), so a printed label can be read
 * back. windowsfont, which the real DLL renders to a bitmap, is written as a WINDOWSFONT line.
 * Every call returns 1, or 0 when no port is open (or openport cannot open the file).
 */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static FILE *port;

int openport(const char *printer)
{
    char path[4096], name[1024];
    const char *dir = getenv("TSCLIB_DIR");
    size_t i;
    for (i = 0; printer[i] && i < sizeof name - 1; i++)
        name[i] = strchr("/\\:", printer[i]) ? '_' : printer[i];
    name[i] = 0;
    snprintf(path, sizeof path, "%s/%s.prn", dir && *dir ? dir : ".", name);
    if (port) fclose(port);
    port = fopen(path, "a");
    return port != NULL;
}

int closeport(void)
{
    if (!port) return 0;
    fclose(port);
    port = NULL;
    return 1;
}

static int line(const char *fmt, ...)
{
    va_list ap;
    if (!port) return 0;
    va_start(ap, fmt);
    vfprintf(port, fmt, ap);
    va_end(ap);
    fputc('\n', port);
    fflush(port);
    return 1;
}

int about(void) { return 1; }

int setup(const char *width, const char *height, const char *speed, const char *density,
          const char *sensor, const char *vertical, const char *offset)
{
    return line("SIZE %s mm, %s mm", width, height)
        && line("SPEED %s", speed)
        && line("DENSITY %s", density)
        && line("%s %s mm, %s mm", strcmp(sensor, "1") == 0 ? "BLINE" : "GAP", vertical, offset);
}

int clearbuffer(void) { return line("CLS"); }

int barcode(const char *x, const char *y, const char *type, const char *height, const char *readable,
            const char *rotation, const char *narrow, const char *wide, const char *code)
{
    return line("BARCODE %s,%s,\"%s\",%s,%s,%s,%s,%s,\"%s\"", x, y, type, height, readable, rotation, narrow, wide, code);
}

int printerfont(const char *x, const char *y, const char *font, const char *rotation, const char *xmul,
                const char *ymul, const char *content)
{
    return line("TEXT %s,%s,\"%s\",%s,%s,%s,\"%s\"", x, y, font, rotation, xmul, ymul, content);
}

int windowsfont(int x, int y, int height, int rotation, int style, int underline, const char *face,
                const char *content)
{
    return line("WINDOWSFONT %d,%d,%d,%d,%d,%d,\"%s\",\"%s\"", x, y, height, rotation, style, underline, face, content);
}

int sendcommand(const char *command) { return line("%s", command); }

int downloadpcx(const char *file, const char *name) { return line("DOWNLOAD \"%s\",\"%s\"", name, file); }

int printlabel(const char *sets, const char *copies) { return line("PRINT %s,%s", sets, copies); }

int formfeed(void) { return line("FORMFEED"); }

int nobackfeed(void) { return line("SET TEAR OFF"); }
