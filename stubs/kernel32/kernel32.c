/* Stand-in for the two kernel32 calls that IniTV and IniRadio declare, GetPrivateProfileString and
   WritePrivateProfileString (Ansi), for Mono on Linux: DllImport("kernel32") loads libkernel32.so beside
   the calling assembly. As on Windows: '\' separates folders, a relative path is from the working directory,
   section and key names match without case, a missing file, section or key gives the default, and a write
   replaces the key's value or adds the key (and its section), creating the file but not its folder. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Reads the file named by path, its '\' read as '/' into unix_path; NULL when there is no file. */
static char *read_file(const char *path, char *unix_path, size_t size)
{
    size_t i, n;
    char *text;
    FILE *f;
    for (i = 0; path[i] && i < size - 1; i++)
        unix_path[i] = path[i] == '\\' ? '/' : path[i];
    unix_path[i] = 0;
    f = fopen(unix_path, "rb");
    if (!f)
        return NULL;
    fseek(f, 0, SEEK_END);
    n = (size_t)ftell(f);
    rewind(f);
    text = malloc(n + 1);
    n = fread(text, 1, n, f);
    text[n] = 0;
    fclose(f);
    return text;
}

static const char *trim(const char *s, size_t *len)
{
    while (*len && isspace((unsigned char)*s)) {
        s++;
        (*len)--;
    }
    while (*len && isspace((unsigned char)s[*len - 1]))
        (*len)--;
    return s;
}

static int same(const char *s, size_t len, const char *name)
{
    return strlen(name) == len && strncasecmp(s, name, len) == 0;
}

/* Reads the line [line, end): 1 for a section header, which sets *in to whether it is the named section;
   else 0, with *value set to the value when the line is the named key of that section, or NULL. */
static int parse(const char *line, const char *end, const char *section, const char *key, int *in,
                 const char **value, size_t *value_len)
{
    size_t n = (size_t)(end - line);
    const char *s = trim(line, &n);
    const char *mark;
    size_t m;
    *value = NULL;
    if (n && s[0] == '[') {
        mark = memchr(s, ']', n);
        m = mark ? (size_t)(mark - s - 1) : n - 1;
        mark = trim(s + 1, &m);
        *in = same(mark, m, section);
        return 1;
    }
    mark = memchr(s, '=', n);
    if (*in && mark) {
        m = (size_t)(mark - s);
        s = trim(s, &m);
        if (same(s, m, key)) {
            *value_len = n - (size_t)(mark + 1 - s);
            *value = trim(mark + 1, value_len);
        }
    }
    return 0;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size,
                            const char *file)
{
    char path[4096];
    char *text = read_file(file, path, sizeof path);
    const char *line, *end, *found = NULL;
    size_t len = 0;
    int in = 0;
    for (line = text; line && *line; line = *end ? end + 1 : end) {
        end = line + strcspn(line, "\n");
        parse(line, end, section, key, &in, &found, &len);
        if (found)
            break;
    }
    if (!found) {
        found = def;
        len = strlen(found);
    }
    if (len > (size_t)size - 1)
        len = (size_t)size - 1;
    memcpy(ret, found, len);
    ret[len] = 0;
    free(text);
    return (int)len;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *file)
{
    char path[4096];
    char *text = read_file(file, path, sizeof path);
    const char *line, *end, *found;
    size_t len;
    int in = 0, was_in, done = 0;
    FILE *f = fopen(path, "wb");
    if (!f) {
        free(text);
        return 0;
    }
    for (line = text; line && *line; line = *end ? end + 1 : end) {
        end = line + strcspn(line, "\n");
        was_in = in;
        if (parse(line, end, section, key, &in, &found, &len) && was_in && !done) {
            fprintf(f, "%s=%s\n", key, val);
            done = 1;
        }
        if (found && !done) {
            fprintf(f, "%s=%s\n", key, val);
            done = 1;
            continue;
        }
        fwrite(line, 1, (size_t)(end - line), f);
        fputc('\n', f);
    }
    if (!done) {
        if (!in)
            fprintf(f, "[%s]\n", section);
        fprintf(f, "%s=%s\n", key, val);
    }
    fclose(f);
    free(text);
    return 1;
}
