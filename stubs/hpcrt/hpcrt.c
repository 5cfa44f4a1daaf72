/* Stand-in for the C++ runtime's operator new and delete on 64-bit Linux (Mono).
 * The HomePlug module keeps pointers in 32-bit fields, as the Win32 build did, so every block
 * is mapped below 2 GiB. The library's .dll.config points new, new[], delete and delete[] here. */
#include <stddef.h>
#include <sys/mman.h>

#define HEADER 16

void *hp_new(unsigned int size)
{
    size_t length = (size_t)size + HEADER;
    for (size_t hint = 0x10000000; hint < 0x7FF00000; hint += 0x10000) {
        char *block = mmap((void *)hint, length, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS, -1, 0);
        if (block == MAP_FAILED)
            return NULL;
        if ((size_t)block + length <= 0x80000000u) {
            *(size_t *)block = length;
            return block + HEADER;
        }
        munmap(block, length);
    }
    return NULL;
}

void hp_delete(void *memory)
{
    if (memory != NULL) {
        char *block = (char *)memory - HEADER;
        munmap(block, *(size_t *)block);
    }
}
