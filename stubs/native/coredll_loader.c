/* Stand-in for the device's coredll.dll loader (Windows CE), for resource-only DLLs: the "library" is a
 * plain-text string table, one "id<TAB>text" line each. LoadStringW with no buffer answers a pointer to
 * the UTF-16 text, preceded by a 16-bit count of its length + 1. */
#include <iconv.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    unsigned int id;
    unsigned short *entry; /* count, then the text, then 0 */
} table_string;

typedef struct {
    int count;
    table_string *strings;
} string_table;

static size_t convert(const char *to, const char *from, char *in, size_t in_size, char *out, size_t out_size)
{
    iconv_t cd = iconv_open(to, from);
    size_t left = out_size;
    if (cd == (iconv_t)-1)
        return 0;
    iconv(cd, &in, &in_size, &out, &left);
    iconv_close(cd);
    return out_size - left;
}

void *LoadLibraryExW(unsigned short *name, void *file, unsigned int flags)
{
    char path[4096], line[4096];
    size_t length = 0, bytes;
    FILE *f;
    string_table *table;
    while (name[length])
        length++;
    bytes = convert("UTF-8", "UTF-16LE", (char *)name, length * 2, path, sizeof path - 1);
    path[bytes] = '\0';
    if (!(f = fopen(path, "r")))
        return NULL;
    table = calloc(1, sizeof *table);
    while (fgets(line, sizeof line, f)) {
        char *tab = strchr(line, '\t');
        if (!tab)
            continue;
        tab[strcspn(tab, "\r\n")] = '\0';
        unsigned short *entry = calloc(strlen(tab) + 2, sizeof *entry);
        size_t chars = convert("UTF-16LE", "UTF-8", tab + 1, strlen(tab + 1), (char *)(entry + 1),
                               strlen(tab) * sizeof *entry) / 2;
        entry[0] = (unsigned short)(chars + 1);
        table->strings = realloc(table->strings, (table->count + 1) * sizeof *table->strings);
        table->strings[table->count].id = (unsigned int)strtoul(line, NULL, 10);
        table->strings[table->count++].entry = entry;
    }
    fclose(f);
    return table;
}

void *LoadStringW(void *library, unsigned int id, unsigned short *buffer, void *size)
{
    string_table *table = library;
    for (int i = 0; table && i < table->count; i++)
        if (table->strings[i].id == id)
            return table->strings[i].entry + 1;
    return NULL;
}

int FreeLibrary(void *library)
{
    string_table *table = library;
    if (!table)
        return 0;
    for (int i = 0; i < table->count; i++)
        free(table->strings[i].entry);
    free(table->strings);
    free(table);
    return 1;
}
