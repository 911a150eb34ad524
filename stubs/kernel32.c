/*
 * Stand-in, not part of the product: Windows' kernel32 LoadLibrary, GetProcAddress and FreeLibrary
 * (used by CommBrake's PowerCalculator.cs) on dlopen/dlsym/dlclose, and GetVolumeInformation (used
 * by DevelopTest's Form1.GetVolumeSerial) on statvfs. CommBrake.dll.config maps kernel32.dll here
 * for Mono, copied beside DevelopTest.exe as DevelopTest.exe.config too. A name "X.dll" that dlopen
 * does not find is tried as "libX.so", found through LD_LIBRARY_PATH.
 */
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <sys/statvfs.h>

void *LoadLibrary(const char *name)
{
    char so_name[512];
    void *handle = dlopen(name, RTLD_NOW);
    size_t length = strlen(name);
    if (!handle && length > 4 && strcmp(name + length - 4, ".dll") == 0) {
        snprintf(so_name, sizeof so_name, "lib%.*s.so", (int)(length - 4), name);
        handle = dlopen(so_name, RTLD_NOW);
    }
    return handle;
}

void *GetProcAddress(void *module, const char *name)
{
    return module ? dlsym(module, name) : NULL;
}

int FreeLibrary(void *module)
{
    return module && dlclose(module) == 0;
}

/* For any root: the serial number is the id of the filesystem that holds "/", folded to 32 bits. */
int GetVolumeInformation(const char *root, char *name, uint32_t name_size, uint32_t *serial,
                         uint32_t *max_component_length, uint32_t *flags, char *fs_name, uint32_t fs_name_size)
{
    struct statvfs info;
    if (statvfs("/", &info) != 0)
        return 0;
    *serial = (uint32_t)(info.f_fsid ^ ((uint64_t)info.f_fsid >> 32));
    *max_component_length = 0;
    *flags = 0;
    return 1;
}
