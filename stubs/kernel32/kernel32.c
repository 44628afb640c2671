/* Stand-in for Windows kernel32's INI-file functions (and SetProcessWorkingSetSize), so that
 * INIFileOperator works under Mono on Linux: Mono loads [DllImport("kernel32")] from libkernel32.so
 * in the calling assembly's directory (xunit's shadow copy moves that: turn it off) or on
 * LD_LIBRARY_PATH. [DllImport("kernel32.dll")] is sent to "__Internal" by /etc/mono/config's
 * kernel32.dll dllmap, so it needs <dllmap dll="i:kernel32.dll" target="libkernel32.so"/> in the
 * assembly's .dll.config (or libkernel32.so already loaded by a "kernel32" call).
 *
 * Build: gcc -shared -fPIC -O2 -o stubs/kernel32/libkernel32.so stubs/kernel32/kernel32.c
 *
 * Windows semantics kept: section and key names match case-insensitively (ASCII) and are trimmed;
 * values are trimmed and lose one pair of enclosing quotes when read; ';' starts a comment line;
 * lists (section NULL -> section names, key NULL -> key names, GetPrivateProfileSection ->
 * "key=value" entries) are NUL-separated and double-NUL-terminated, and the return value counts
 * the chars copied without the final NUL; a list that does not fit is cut and returns size-2, a
 * value that does not fit is cut and returns size-1. Writing creates the file, section and key as
 * needed, a NULL key deletes the section, a NULL value deletes the key, and every other line of the
 * file stays byte for byte (new lines use the file's own line ending, CRLF for a new file).
 * Strings are taken as bytes: Mono passes Ansi/Auto strings as UTF-8, and files are read and
 * written as they are (a leading UTF-8 BOM is skipped when parsing and kept). Plain C99.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { L_OTHER, L_SECTION, L_KEY };
typedef struct {
    size_t start, end, next;  /* line start, end without EOL, start of the next line */
    int kind;
    const char *name, *val;   /* trimmed section/key name, trimmed value (val NULL: no '=') */
    size_t nlen, vlen;
} Line;

static int is_sp(char c) { return c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == '\v' || c == '\f'; }
static char lower(char c) { return (c >= 'A' && c <= 'Z') ? (char)(c + 32) : c; }

static const char *trim(const char *s, size_t *len)
{
    while (*len && is_sp(*s)) { s++; (*len)--; }
    while (*len && is_sp(s[*len - 1])) (*len)--;
    return s;
}

static int same(const char *a, size_t al, const char *b, size_t bl)
{
    if (al != bl) return 0;
    for (size_t i = 0; i < al; i++)
        if (lower(a[i]) != lower(b[i])) return 0;
    return 1;
}

/* Whole file, NUL-terminated; NULL if it can't be read. */
static char *load(const char *path, size_t *len)
{
    FILE *f = path ? fopen(path, "rb") : NULL;
    char *d = NULL;
    size_t n = 0, cap = 0, r;
    *len = 0;
    if (!f) return NULL;
    do {
        if (cap - n < 4096) {
            char *nd = realloc(d, cap = cap * 2 + 8192);
            if (!nd) { free(d); fclose(f); return NULL; }
            d = nd;
        }
        r = fread(d + n, 1, cap - n - 1, f);
        n += r;
    } while (r > 0);
    fclose(f);
    d[n] = 0;
    *len = n;
    return d;
}

/* Parses the line at *pos; returns 0 at the end of the text. */
static int next_line(const char *s, size_t n, size_t *pos, Line *l)
{
    size_t p = *pos, e, len;
    const char *t;
    if (p == 0 && n >= 3 && memcmp(s, "\xEF\xBB\xBF", 3) == 0) p = 3;
    if (p >= n) return 0;
    l->start = p;
    for (e = p; e < n && s[e] != '\n'; e++) {}
    l->next = e < n ? e + 1 : n;
    l->end = (e > p && s[e - 1] == '\r') ? e - 1 : e;
    *pos = l->next;
    len = l->end - p;
    t = trim(s + p, &len);
    l->kind = L_OTHER;
    l->val = NULL;
    l->vlen = 0;
    if (len == 0 || *t == ';') return 1;
    if (*t == '[') {
        const char *c = memchr(t + 1, ']', len - 1);
        l->nlen = c ? (size_t)(c - t - 1) : len - 1;
        l->name = trim(t + 1, &l->nlen);
        l->kind = L_SECTION;
        return 1;
    }
    const char *eq = memchr(t, '=', len);
    l->nlen = eq ? (size_t)(eq - t) : len;
    l->name = trim(t, &l->nlen);
    if (eq) { l->vlen = len - (size_t)(eq + 1 - t); l->val = trim(eq + 1, &l->vlen); }
    l->kind = L_KEY;
    return 1;
}

/* A double-NUL-terminated list being filled in a buffer of `size` chars. */
typedef struct { char *p; size_t size, n; int full; } Out;

static void out_add(Out *o, const char *a, size_t al, const char *b, size_t bl, int eq)
{
    size_t need = al + (eq ? 1 + bl : 0) + 1, room;
    if (o->full || o->size < 2) return;
    if (o->n + need <= o->size - 1) {           /* fits, leaving room for the final NUL */
        memcpy(o->p + o->n, a, al);
        if (eq) { o->p[o->n + al] = '='; memcpy(o->p + o->n + al + 1, b, bl); }
        o->n += need;
        o->p[o->n - 1] = 0;
        return;
    }
    o->full = 1;                                /* cut: keep what fits before the two NULs */
    room = o->size - 2 - o->n;
    if (room) { size_t k = al < room ? al : room; memcpy(o->p + o->n, a, k); o->n += k; room -= k; }
    if (room && eq) { o->p[o->n++] = '='; room--; }
    if (room && eq) { size_t k = bl < room ? bl : room; memcpy(o->p + o->n, b, k); o->n += k; }
    o->n = o->size - 2;
}

static unsigned out_end(Out *o)
{
    if (o->size == 0) return 0;
    if (o->size == 1) { o->p[0] = 0; return 0; }
    if (o->full) { o->p[o->size - 2] = o->p[o->size - 1] = 0; return (unsigned)(o->size - 2); }
    o->p[o->n] = 0;
    if (o->n == 0) o->p[1] = 0;
    return (unsigned)o->n;
}

/* Fills the list: section names (section NULL), key names, or key=value entries (pairs). */
static unsigned list(const char *section, char *buf, size_t size, const char *path, int pairs)
{
    Out o = { buf, size, 0, 0 };
    size_t n, pos = 0, sl = section ? strlen(section) : 0;
    const char *sec = section ? trim(section, &sl) : NULL;
    char *s = load(path, &n);
    Line l;
    int in = 0;
    while (s && next_line(s, n, &pos, &l)) {
        if (l.kind == L_SECTION) {
            if (!sec) out_add(&o, l.name, l.nlen, NULL, 0, 0);
            else if (in) break;                 /* only the first section of that name counts */
            else in = same(l.name, l.nlen, sec, sl);
        } else if (l.kind == L_KEY && in) {
            out_add(&o, l.name, l.nlen, l.val, l.vlen, pairs && l.val);
        }
    }
    free(s);
    return out_end(&o);
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *buf, int size, const char *path)
{
    size_t n, pos = 0, sl, kl, vl = 0, cap;
    const char *sec, *k, *v = def ? def : "";
    char *s;
    Line l;
    int in = 0, found = 0;
    if (!buf || size <= 0) return 0;
    if (!section || !key) return (int)list(section, buf, (size_t)size, path, 0);
    sl = strlen(section); sec = trim(section, &sl);
    kl = strlen(key); k = trim(key, &kl);
    s = load(path, &n);
    while (s && !found && next_line(s, n, &pos, &l)) {
        if (l.kind == L_SECTION) { if (in) break; in = same(l.name, l.nlen, sec, sl); }
        else if (l.kind == L_KEY && in && same(l.name, l.nlen, k, kl)) {
            found = 1;
            v = l.val ? l.val : "";
            vl = l.vlen;
            if (vl >= 2 && (v[0] == '"' || v[0] == '\'') && v[vl - 1] == v[0]) { v++; vl -= 2; }
        }
    }
    if (!found) { vl = strlen(v); while (vl && is_sp(v[vl - 1])) vl--; }  /* default: trailing blanks go */
    cap = (size_t)size - 1;
    if (vl > cap) vl = cap;
    memcpy(buf, v, vl);
    buf[vl] = 0;
    free(s);
    return (int)vl;
}

unsigned GetPrivateProfileSection(const char *section, char *buf, unsigned size, const char *path)
{
    if (!buf) return 0;
    if (!section) { if (size) buf[0] = 0; if (size > 1) buf[1] = 0; return 0; }
    return list(section, buf, size, path, 1);
}

/* A growing buffer; `bad` once out of memory. */
typedef struct { char *p; size_t n, cap; int bad; } Buf;
static void put(Buf *b, const char *s, size_t l)
{
    if (b->bad || l == 0) return;
    if (b->n + l > b->cap) {
        char *np = realloc(b->p, b->cap = (b->n + l) * 2 + 256);
        if (!np) { b->bad = 1; return; }
        b->p = np;
    }
    memcpy(b->p + b->n, s, l);
    b->n += l;
}

/* Declared `long` (64-bit) on the managed side; Windows' BOOL is 32-bit. Returns 1 on success. */
long long WritePrivateProfileString(const char *section, const char *key, const char *value,
                                    const char *path)
{
    size_t n = 0, pos = 0, sl, kl = 0, vl = 0;
    size_t sec_start = 0, sec_end = 0, ins = 0, key_start = 0, key_end = 0, key_next = 0, knl = 0;
    const char *sec, *k = NULL, *eol = "\r\n", *knm = NULL;
    char *s, *nl;
    Buf b = { NULL, 0, 0, 0 };
    Line l;
    int in = 0, have_sec = 0, have_key = 0, ok;
    FILE *f;
    if (!section) return !key && !value;  /* all NULL: "flush the cache", nothing to do */
    if (!path) return 0;
    sl = strlen(section); sec = trim(section, &sl);
    if (key) { kl = strlen(key); k = trim(key, &kl); }
    if (value) vl = strlen(value);
    s = load(path, &n);
    if ((nl = s ? memchr(s, '\n', n) : NULL) != NULL) eol = (nl > s && nl[-1] == '\r') ? "\r\n" : "\n";
    while (s && next_line(s, n, &pos, &l)) {
        if (l.kind == L_SECTION) {
            if (in) { sec_end = l.start; in = 0; }
            else if (!have_sec && same(l.name, l.nlen, sec, sl)) {
                have_sec = in = 1; sec_start = l.start; ins = sec_end = l.next;
            }
        } else if (in) {
            sec_end = l.next;
            if (l.kind == L_KEY) {
                ins = l.next;
                if (!have_key && k && same(l.name, l.nlen, k, kl)) {
                    have_key = 1; knm = l.name; knl = l.nlen;
                    key_start = l.start; key_end = l.end; key_next = l.next;
                }
            }
        }
    }
    if (!key || !value) {                      /* delete the section or the key */
        if (!key ? !have_sec : !have_key) { free(s); return 1; }
        put(&b, s, !key ? sec_start : key_start);
        put(&b, s + (!key ? sec_end : key_next), n - (!key ? sec_end : key_next));
    } else if (have_key) {                     /* replace the value, keep the file's key spelling */
        put(&b, s, (size_t)(knm - s));         /* keeps the line's indentation */
        put(&b, knm, knl);
        put(&b, "=", 1);
        put(&b, value, vl);
        put(&b, s + key_end, n - key_end);
    } else if (have_sec) {                     /* new key after the section's last key */
        put(&b, s, ins);
        if (ins > 0 && s[ins - 1] != '\n') put(&b, eol, strlen(eol));
        put(&b, k, kl); put(&b, "=", 1); put(&b, value, vl); put(&b, eol, strlen(eol));
        put(&b, s + ins, n - ins);
    } else {                                   /* new section at the end */
        put(&b, s, n);
        if (n > 0 && s[n - 1] != '\n') put(&b, eol, strlen(eol));
        put(&b, "[", 1); put(&b, sec, sl); put(&b, "]", 1); put(&b, eol, strlen(eol));
        put(&b, k, kl); put(&b, "=", 1); put(&b, value, vl); put(&b, eol, strlen(eol));
    }
    free(s);
    if (b.bad || !(f = fopen(path, "wb"))) { free(b.p); return 0; }
    ok = fwrite(b.p ? b.p : "", 1, b.n, f) == b.n;
    ok = (fclose(f) == 0) && ok;
    free(b.p);
    if (ok && !key) return WritePrivateProfileString(section, NULL, NULL, path);  /* and its duplicates */
    return ok;
}

int SetProcessWorkingSetSize(void *process, int min, int max)
{
    (void)process; (void)min; (void)max;
    return 1;
}
