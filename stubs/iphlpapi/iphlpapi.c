/* Stand-in for Windows' iphlpapi.dll GetTcpTable, filled from /proc/net/tcp. Mono resolves
 * iphlpapi.dll to libiphlpapi.so. The table is MIB_TCPTABLE: a 4-byte count, then 20-byte rows
 * (state, local address, local port, remote address, remote port), ports in network byte order
 * in the low 16 bits. */
#include <arpa/inet.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define NO_ERROR 0
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122

typedef struct {
    uint32_t state, localAddr, localPort, remoteAddr, remotePort;
} MIB_TCPROW;

/* Linux TCP states (1..11) to MIB_TCP_STATE values. */
static const uint32_t STATES[] = {0, 5, 3, 4, 6, 7, 11, 1, 8, 10, 2, 9};

static int compare_rows(const void *a, const void *b)
{
    const MIB_TCPROW *x = a, *y = b;
    uint32_t xa = ntohl(x->localAddr), ya = ntohl(y->localAddr);
    uint16_t xp = ntohs((uint16_t)x->localPort), yp = ntohs((uint16_t)y->localPort);
    if (xa != ya)
        return xa < ya ? -1 : 1;
    return xp < yp ? -1 : xp > yp;
}

int GetTcpTable(void *table, uint32_t *size, int order)
{
    MIB_TCPROW *rows = NULL;
    uint32_t count = 0, capacity = 0, needed;
    unsigned int la, lp, ra, rp, st;
    char line[512];
    FILE *f;

    if (size == NULL)
        return ERROR_INVALID_PARAMETER;
    f = fopen("/proc/net/tcp", "r");
    if (f != NULL) {
        fgets(line, sizeof line, f);
        while (fgets(line, sizeof line, f) != NULL) {
            if (sscanf(line, " %*u: %x:%x %x:%x %x", &la, &lp, &ra, &rp, &st) != 5)
                continue;
            if (count == capacity) {
                capacity = capacity ? capacity * 2 : 64;
                rows = realloc(rows, capacity * sizeof *rows);
            }
            rows[count].state = st < 12 ? STATES[st] : 0;
            rows[count].localAddr = la;
            rows[count].localPort = htons((uint16_t)lp);
            rows[count].remoteAddr = ra;
            rows[count].remotePort = htons((uint16_t)rp);
            count++;
        }
        fclose(f);
    }
    needed = 4 + count * sizeof(MIB_TCPROW);
    if (table == NULL || *size < needed) {
        *size = needed;
        free(rows);
        return ERROR_INSUFFICIENT_BUFFER;
    }
    if (order && count > 1)
        qsort(rows, count, sizeof *rows, compare_rows);
    memcpy(table, &count, 4);
    memcpy((char *)table + 4, rows, count * sizeof(MIB_TCPROW));
    *size = needed;
    free(rows);
    return NO_ERROR;
}
