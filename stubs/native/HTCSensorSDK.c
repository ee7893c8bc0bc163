/* Stand-in for the phone's G-sensor library HTCSensorSDK.dll. Each read takes the tilt "x y z" (milli-g)
 * from the text file that HTC_GSENSOR names; without one the phone lies flat at rest (0 0 -1000). */
#include <stdio.h>
#include <stdlib.h>
#include <time.h>

#pragma pack(push, 1)
typedef struct {
    short x, y, z, flags;
    int timestamp, value, offset;
} SensorOutput;
#pragma pack(pop)

static int sensor;

void *HTCSensorOpen(int id)
{
    return &sensor;
}

void *HTCSensorGetDataOutput(void *handle, SensorOutput *output)
{
    int x = 0, y = 0, z = -1000;
    const char *path = getenv("HTC_GSENSOR");
    FILE *f = path ? fopen(path, "r") : NULL;
    struct timespec now;
    if (f) {
        if (fscanf(f, "%d %d %d", &x, &y, &z) != 3) {
            x = 0, y = 0, z = -1000;
        }
        fclose(f);
    }
    clock_gettime(CLOCK_MONOTONIC, &now);
    output->x = (short)x;
    output->y = (short)y;
    output->z = (short)z;
    output->flags = 0;
    output->timestamp = (int)(now.tv_sec * 1000 + now.tv_nsec / 1000000);
    output->value = output->offset = 0;
    return handle;
}

void HTCSensorClose(void *handle)
{
}
