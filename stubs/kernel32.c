/*
 * Stand-in, not part of the product: Windows' kernel32 LoadLibrary, GetProcAddress and FreeLibrary
 * (used by CommBrake's PowerCalculator.cs) on dlopen/dlsym/dlclose. CommBrake.dll.config maps
 * kernel32.dll here for Mono. A name "X.dll" that dlopen does not find is tried as "libX.so", found
 * through LD_LIBRARY_PATH.
 */
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>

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
