/*
 * Stand-in for CRfidApi.dll, the native driver of the UHF RFID reader module
 * of the Windows CE handheld, built as libCRfidApi.so for the P/Invoke calls of
 * NRfidApi (ApiCall.cs).  It is a plain simulated UHF (EPC Gen2) module for
 * running and testing the program without the device: there is no radio; the
 * field of tags comes from the text file named by the environment variable
 * RFID_FIELD, read again at each RfidOpen (unset or unreadable: empty field).
 *
 * Field file: one tag a line, "EPC TID [USER]", each in hex of whole 16-bit
 * words, separated by spaces or tabs; '#' starts a comment; blank lines are
 * ignored.  The tags live in memory: writes, locks and kills last until the
 * next RfidOpen.
 *
 * Strings are UTF-16 (the wrapper's module is CharSet.Unicode); C# bool is a
 * 4-byte int.  In async mode (bSyncMode false) every result is sent, before
 * the call returns, as WM_COPYDATA to the handle given to RfidSetHwnd, which
 * here is a function pointer taking the arguments of SendMessage.
 *
 * Build: gcc -shared -fPIC -O2 -Wall -o libCRfidApi.so stubs/CRfidApi.c
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum {
    RFID_RESULT_OK = 0,
    RFID_RESULT_NO_TAG_RESPONSE = 1,
    RFID_RESULT_TAG_ACCESS_ERROR = 4,
    RFID_INCORRECT_ACCESSPSW = 785,
    RFID_COMMUNICATION_ERROR_UNINIT = 1024,
    RFID_COMMUNICATION_ERROR_SALEN = 1031,
    RFID_BAD_PARAMETER = 1282
};

enum { CB_TAG = 0x02c0, CB_MEMBANK = 0x02d0, CB_LOCK = 0x02d1, CB_KILL = 0x02d2,
       CB_PERMALOCK = 0x02d3, CB_UNLOCK = 0x02d4 };

#define WM_COPYDATA 0x004A
#define WM_RFID_RESPONSE (0x0400 + 0x70C)

#define MAXTAGS 64
#define MAXW 64                 /* words a bank can hold */
#define MAXEPC 31               /* EPC words the PC length field can give */
#define MAXSEL 8
#define MAXRANGE 16             /* mask words of one block permalock report */
#define MAXTEXT (MAXW * 4 + 1)
#define RING 128                /* stored async results; more than a full inventory round */

typedef struct {
    uint8_t *MaskData;
    uint32_t MaskBitLength;
    uint32_t MaskBitPointer;
    const uint16_t *MaskPattern;
    int MemBank;
    int nOffSet;
} RFIDMASKPARAMS;

typedef struct {
    uint8_t *MaskData;
    uint32_t MaskBitLength;
    uint32_t MaskBitPointer;
    int MaskMembank;
    uint32_t EVB;
    uint32_t Flags;
} RFIDMASKPARAMS_EX;

typedef struct {
    uint8_t *MaskData;
    uint32_t MaskBitLength;
    uint32_t MaskBitPointer;
    int MaskMembank;
    uint32_t EVB;
    int Target;
    uint32_t Action;
} RFIDSELMASKPARAMS_EX;

typedef struct { int LockField, State; } LOCKUNLOCKFIELD;
typedef struct { uint8_t bEnable; uint32_t nTotal; } AIRDURAPARAMS;
typedef struct { int CallbackType; intptr_t wParam, lParam; } RFIDCALLBACKDATA;
typedef struct { uint32_t msgData, uData; void *pData; } COPYDATA;
typedef intptr_t (*Hwnd)(void *hwnd, uint32_t msg, intptr_t wParam, intptr_t lParam);

/* Lockable fields of a tag.  The TID is permalocked from the start. */
enum { F_KILL, F_ACCESS, F_EPC, F_TID, F_USER, NFIELDS };

typedef struct {
    uint16_t w[4][MAXW];        /* reserved, EPC, TID, user */
    int len[4];
    uint8_t wl[NFIELDS], rl[NFIELDS];   /* write / read lock: 0 open, 1 locked, 2 permalocked */
    uint64_t bperm;             /* block-permalocked user words (blocks of one word) */
    uint8_t alien;              /* read-locked user blocks of the Alien command: bit i = words 4i..4i+3 */
    int killed;
} Tag;

typedef struct {
    int bank;
    uint64_t ptr;               /* bit address in the bank */
    uint32_t nbits;
    const uint8_t *data;        /* MSB first */
} Sel;

enum { OP_INVENTORY, OP_READ, OP_WRITE, OP_LOCK, OP_UNLOCK, OP_PERMALOCK, OP_KILL, OP_BLOCK, OP_ALIEN };
static const int op_callback[] = { CB_TAG, CB_MEMBANK, CB_MEMBANK, CB_LOCK, CB_UNLOCK,
                                   CB_PERMALOCK, CB_KILL, CB_PERMALOCK, CB_PERMALOCK };

typedef struct {
    int op, sync, cont, bank;
    uint32_t ptr, cnt;          /* word pointer and count; BlockPtr for block permalock */
    const uint16_t *data;       /* hex words to write */
    const uint16_t *pwd;        /* access password, or kill password for a kill */
    uint16_t *out;              /* caller's buffer of a sync read */
    int field, state;           /* LOCK_FIELD or PERMALOCK_FIELD; LOCK_STATE */
    uint32_t readlock;
    int range;
    const uint16_t *bmask;      /* range block masks */
    uint8_t alien;
    uint16_t words[MAXW];       /* data, parsed */
    int nwords;
    Sel sel[MAXSEL];
    int nsel;
    uint8_t pattern[MAXW * 2];  /* MaskPattern, parsed */
} Req;

typedef struct {
    uint32_t q, power, optime, session, lbt_ch_state, ch_state, lbt_time, air_duty, euro;
    int hopping, selects, cw, tag_focus, ext_info;
    uint8_t target, ext[256];
    AIRDURAPARAMS air_dura;
} Cfg;

#define CFG_DEFAULTS { .q = 4, .power = 30, .air_duty = 100, .hopping = 2 /* EUROPE_BAND */ }

static pthread_mutex_t mu = PTHREAD_MUTEX_INITIALIZER;
static int is_open, running;
static intptr_t hwnd;
static Tag tags[MAXTAGS];
static int ntags, rr;           /* rr: the next tag in turn for unmasked operations */
static char accessed[MAXTEXT];
static struct { int type; char text[MAXTEXT]; } ring[RING];
static int ring_next;
static Cfg cfg = CFG_DEFAULTS;
static struct { int kind, bank; uint16_t reg; uint32_t val; } regs[64];
static int nregs;

/* ---- text ---- */

static int hexval(int c)
{
    if (c >= '0' && c <= '9') return c - '0';
    if (c >= 'a' && c <= 'f') return c - 'a' + 10;
    if (c >= 'A' && c <= 'F') return c - 'A' + 10;
    return -1;
}

/* UTF-16 to ASCII ('?' for anything else); NULL gives "".  -1 if it does not fit. */
static int ascii(const uint16_t *s, char *out, size_t size)
{
    size_t n = 0;
    for (; s && s[n]; n++) {
        if (n + 1 >= size) return -1;
        out[n] = s[n] < 128 ? (char)s[n] : '?';
    }
    out[n] = 0;
    return (int)n;
}

static void put(uint16_t *dst, const char *s)
{
    if (!dst) return;
    do *dst++ = (unsigned char)*s; while (*s++);
}

static int parse_words(const char *s, uint16_t *w, int max)
{
    int n = (int)strlen(s);
    if (n % 4 || n / 4 > max) return -1;
    for (int i = 0; i < n; i++) {
        int v = hexval(s[i]);
        if (v < 0) return -1;
        w[i / 4] = (uint16_t)((i % 4 ? w[i / 4] << 4 : 0) | v);
    }
    return n / 4;
}

static int parse_pwd(const uint16_t *s, uint32_t *v)
{
    char buf[10];
    int n = ascii(s, buf, sizeof buf);
    *v = 0;
    if (n < 0 || n > 8) return -1;
    for (int i = 0; i < n; i++) {
        int d = hexval(buf[i]);
        if (d < 0) return -1;
        *v = *v << 4 | (uint32_t)d;
    }
    return 0;
}

static void hex(const uint16_t *w, int n, char *out)
{
    for (int i = 0; i < n; i++) sprintf(out + 4 * i, "%04X", w[i]);
    out[4 * n] = 0;
}

/* ---- tags ---- */

static int epc_words(const Tag *t)
{
    int n = t->w[1][1] >> 11;
    return n < t->len[1] - 2 ? n : t->len[1] - 2;
}

static void epc_hex(const Tag *t, char *out) { hex(&t->w[1][2], epc_words(t), out); }

/* The Gen2 CRC-16 of PC and EPC. */
static uint16_t epc_crc(const Tag *t)
{
    uint16_t crc = 0xFFFF;
    for (int i = 1; i < 2 + epc_words(t); i++)
        for (int b = 15; b >= 0; b--) {
            int bit = (t->w[1][i] >> b & 1) ^ (crc >> 15);
            crc = (uint16_t)(crc << 1) ^ (bit ? 0x1021 : 0);
        }
    return (uint16_t)~crc;
}

static uint32_t pwd_of(const Tag *t, int word)
{
    return (uint32_t)t->w[0][word] << 16 | t->w[0][word + 1];
}

static int field_of(int bank, uint32_t word)
{
    static const int fields[] = { F_KILL, F_EPC, F_TID, F_USER };
    return bank == 0 && word >= 2 ? F_ACCESS : fields[bank];
}

static int parse_tag(char *line, Tag *t)
{
    char *tok[4];
    int n = 0, e, d, u = 0;
    for (char *p = strtok(line, " \t\r\n"); p && n < 4; p = strtok(NULL, " \t\r\n"))
        tok[n++] = p;
    if (n < 2 || n > 3) return -1;
    memset(t, 0, sizeof *t);
    e = parse_words(tok[0], &t->w[1][2], MAXEPC);
    d = parse_words(tok[1], t->w[2], MAXW);
    if (n == 3) u = parse_words(tok[2], t->w[3], MAXW);
    if (e < 1 || d < 1 || u < 0) return -1;
    t->len[0] = 4;
    t->len[1] = e + 2;
    t->len[2] = d;
    t->len[3] = u;
    t->w[1][1] = (uint16_t)(e << 11);
    t->w[1][0] = epc_crc(t);
    t->wl[F_TID] = 2;
    return 0;
}

static void load_field(void)
{
    const char *path = getenv("RFID_FIELD");
    FILE *f = path && *path ? fopen(path, "r") : NULL;
    char line[1024];
    int lineno = 0;

    ntags = rr = 0;
    if (!f) {
        if (path && *path) fprintf(stderr, "CRfidApi stand-in: cannot read %s, the field is empty\n", path);
        return;
    }
    while (fgets(line, sizeof line, f)) {
        lineno++;
        if (!strchr(line, '\n') && !feof(f)) {
            int c;
            while ((c = fgetc(f)) != '\n' && c != EOF) continue;
            line[0] = '!';          /* too long: reported below */
            line[1] = 0;
        }
        char *hash = strchr(line, '#');
        if (hash) *hash = 0;
        if (!line[strspn(line, " \t\r\n")]) continue;
        if (ntags == MAXTAGS) {
            fprintf(stderr, "CRfidApi stand-in: %s: only the first %d tags are used\n", path, MAXTAGS);
            break;
        }
        if (parse_tag(line, &tags[ntags]) == 0)
            ntags++;
        else
            fprintf(stderr, "CRfidApi stand-in: %s:%d: ignored, expected EPC TID [USER] in hex words\n",
                    path, lineno);
    }
    fclose(f);
}

/* ---- selection ---- */

static int add_sel(Req *r, int bank, uint64_t ptr, uint32_t nbits, const uint8_t *data)
{
    if (!nbits) return RFID_RESULT_OK;
    if (!data || r->nsel == MAXSEL) return RFID_BAD_PARAMETER;
    r->sel[r->nsel++] = (Sel){ bank, ptr, nbits, data };
    return RFID_RESULT_OK;
}

static int mask_std(Req *r, const RFIDMASKPARAMS *m)
{
    char pat[MAXW * 4 + 1];
    int n;
    if (!m) return RFID_RESULT_OK;
    if (m->MaskPattern && m->MaskPattern[0]) {
        if ((n = ascii(m->MaskPattern, pat, sizeof pat)) < 0 || m->nOffSet < 0) return RFID_BAD_PARAMETER;
        memset(r->pattern, 0, sizeof r->pattern);
        for (int i = 0; i < n; i++) {
            int v = hexval(pat[i]);
            if (v < 0) return RFID_BAD_PARAMETER;
            r->pattern[i / 2] |= (uint8_t)(i % 2 ? v : v << 4);
        }
        return add_sel(r, m->MemBank, (uint64_t)m->nOffSet * 4, (uint32_t)n * 4, r->pattern);
    }
    if (m->MaskBitLength && m->MaskData)
        return add_sel(r, 1, m->MaskBitPointer, m->MaskBitLength, m->MaskData);
    return RFID_RESULT_OK;
}

static int mask_ex(Req *r, const RFIDMASKPARAMS_EX *m)
{
    return m ? add_sel(r, m->MaskMembank, m->MaskBitPointer, m->MaskBitLength, m->MaskData) : RFID_RESULT_OK;
}

static int mask_sel(Req *r, const RFIDSELMASKPARAMS_EX *m, uint32_t n)
{
    int rc = RFID_RESULT_OK;
    if (n && !m) return RFID_BAD_PARAMETER;
    for (uint32_t i = 0; i < n && !rc; i++)
        rc = add_sel(r, m[i].MaskMembank, m[i].MaskBitPointer, m[i].MaskBitLength, m[i].MaskData);
    return rc;
}

static int matches(const Tag *t, const Req *r)
{
    for (int k = 0; k < r->nsel; k++) {
        const Sel *s = &r->sel[k];
        if (s->bank < 0 || s->bank > 3 || s->ptr + s->nbits > (uint64_t)t->len[s->bank] * 16) return 0;
        for (uint32_t i = 0; i < s->nbits; i++) {
            uint64_t b = s->ptr + i;
            int tagbit = t->w[s->bank][b / 16] >> (15 - b % 16) & 1;
            if (tagbit != (s->data[i / 8] >> (7 - i % 8) & 1)) return 0;
        }
    }
    return 1;
}

/* Masked: the first live tag that matches; unmasked: the next live tag in turn. */
static Tag *pick(const Req *r)
{
    for (int k = 0; k < ntags; k++) {
        int i = r->nsel ? k : (rr + k) % ntags;
        if (tags[i].killed || !matches(&tags[i], r)) continue;
        if (!r->nsel) rr = (i + 1) % ntags;
        return &tags[i];
    }
    return NULL;
}

/* ---- operations on one tag ---- */

static int read_words(const Tag *t, const Req *r, char *text)
{
    uint32_t len = (uint32_t)t->len[r->bank];
    uint32_t cnt = r->cnt ? r->cnt : r->ptr < len ? len - r->ptr : 0;   /* count 0: to the end */
    if (!cnt || (uint64_t)r->ptr + cnt > len) return RFID_RESULT_NO_TAG_RESPONSE;
    for (uint32_t i = r->ptr; i < r->ptr + cnt; i++)
        if (t->rl[field_of(r->bank, i)] || (r->bank == 3 && t->alien >> (i / 4) & 1))
            return RFID_RESULT_TAG_ACCESS_ERROR;
    hex(&t->w[r->bank][r->ptr], (int)cnt, text);
    return RFID_RESULT_OK;
}

static int write_words(Tag *t, const Req *r)
{
    if ((uint64_t)r->ptr + (uint32_t)r->nwords > (uint64_t)t->len[r->bank]) return RFID_RESULT_NO_TAG_RESPONSE;
    for (uint32_t i = r->ptr; i < r->ptr + (uint32_t)r->nwords; i++)
        if (t->wl[field_of(r->bank, i)] || (r->bank == 3 && t->bperm >> i & 1))
            return RFID_RESULT_TAG_ACCESS_ERROR;
    memcpy(&t->w[r->bank][r->ptr], r->words, sizeof r->words[0] * (size_t)r->nwords);
    if (r->bank == 1) t->w[1][0] = epc_crc(t);
    return RFID_RESULT_OK;
}

/* LOCK_FIELD: USER_PERMALOCK, USER_PWD_WR_LOCK, USER_PWD_RW_LOCK, KILL_PWD_READ_WRITE_LOCK, KILL_PWD_PERMALOCK */
static int set_lock(Tag *t, int field, int state)
{
    static const int target[] = { F_USER, F_USER, F_USER, F_KILL, F_KILL };
    static const int reads[] = { 0, 0, 1, 1, 0 };
    int f = target[field];
    if ((t->wl[f] == 2 || (reads[field] && t->rl[f] == 2)) && state != 2) return RFID_RESULT_TAG_ACCESS_ERROR;
    t->wl[f] = (uint8_t)state;
    if (reads[field]) t->rl[f] = (uint8_t)state;
    return RFID_RESULT_OK;
}

/* Blocks of one word; bit 15 of mask word i is block (BlockPtr + i) * 16. */
static int block_permalock(Tag *t, const Req *r, char *text)
{
    uint64_t set = 0;
    for (int i = 0; i < r->range; i++) {
        uint16_t m = 0;
        for (int j = 0; j < 16; j++) {
            uint64_t b = ((uint64_t)r->ptr + (uint64_t)i) * 16 + (uint64_t)j;
            int in = b < (uint64_t)t->len[3];
            if (r->readlock && r->bmask[i] >> (15 - j) & 1) {
                if (!in) return RFID_RESULT_NO_TAG_RESPONSE;
                set |= 1ull << b;
            }
            if (in && t->bperm >> b & 1) m |= (uint16_t)(0x8000 >> j);
        }
        sprintf(text + 4 * i, "%04X", m);
    }
    t->bperm |= set;
    if (r->readlock) epc_hex(t, text);
    return RFID_RESULT_OK;
}

static int act(Tag *t, const Req *r, uint32_t pwd, char *text)
{
    static const int perma_target[] = { F_USER, F_EPC, F_ACCESS, F_KILL };
    int rc = RFID_RESULT_OK;

    if (r->op != OP_INVENTORY && pwd != pwd_of(t, r->op == OP_KILL ? 0 : 2)) return RFID_INCORRECT_ACCESSPSW;
    switch (r->op) {
    case OP_READ: return read_words(t, r, text);
    case OP_BLOCK: return block_permalock(t, r, text);
    case OP_WRITE: rc = write_words(t, r); break;
    case OP_LOCK: rc = set_lock(t, r->field, r->state); break;
    case OP_UNLOCK: rc = set_lock(t, r->field, 0); break;
    case OP_PERMALOCK: t->wl[perma_target[r->field]] = 2; break;
    case OP_KILL: t->killed = 1; break;
    case OP_ALIEN: t->alien = r->alien; break;
    }
    if (rc == RFID_RESULT_OK) epc_hex(t, text);
    return rc;
}

static int check(Req *r, uint32_t *pwd)
{
    char data[MAXW * 4 + 1];
    if (parse_pwd(r->pwd, pwd)) return RFID_BAD_PARAMETER;
    switch (r->op) {
    case OP_READ:
        return r->bank < 0 || r->bank > 3 || r->cnt > MAXW ? RFID_BAD_PARAMETER : RFID_RESULT_OK;
    case OP_WRITE:
        if (r->bank < 0 || r->bank > 3 || ascii(r->data, data, sizeof data) < 0) return RFID_BAD_PARAMETER;
        r->nwords = parse_words(data, r->words, MAXW);
        return r->nwords < 1 ? RFID_BAD_PARAMETER : RFID_RESULT_OK;
    case OP_LOCK: case OP_UNLOCK:
        return r->field < 0 || r->field > 4 || r->state < 0 || r->state > 2 ? RFID_BAD_PARAMETER : RFID_RESULT_OK;
    case OP_PERMALOCK:
        return r->field < 0 || r->field > 3 ? RFID_BAD_PARAMETER : RFID_RESULT_OK;
    case OP_BLOCK:
        return r->bank != 3 || r->readlock > 1 || r->range < 1 || r->range > MAXRANGE || (r->readlock && !r->bmask)
            ? RFID_BAD_PARAMETER : RFID_RESULT_OK;
    case OP_ALIEN:
        return r->bank != 3 ? RFID_BAD_PARAMETER : RFID_RESULT_OK;
    }
    return RFID_RESULT_OK;
}

static int push(int type, const char *text)
{
    int i = ring_next;
    ring_next = (i + 1) % RING;
    ring[i].type = type;
    strcpy(ring[i].text, text);
    return i;
}

/* Runs a request (rc: the result of reading its masks) and sends the async results. */
static int run(Req *r, int rc)
{
    char text[MAXTEXT];
    int ids[MAXTAGS], lens[MAXTAGS], n = 0, type = op_callback[r->op];
    uint32_t pwd;
    intptr_t h;

    if (!is_open) return RFID_COMMUNICATION_ERROR_UNINIT;
    if (rc || (rc = check(r, &pwd))) return rc;
    pthread_mutex_lock(&mu);
    if (r->op == OP_INVENTORY && !r->sync) {
        for (int i = 0; i < ntags; i++)
            if (!tags[i].killed && matches(&tags[i], r)) {
                epc_hex(&tags[i], text);
                lens[n] = (int)strlen(text);
                ids[n++] = push(type, text);
            }
        rc = n ? RFID_RESULT_OK : RFID_RESULT_NO_TAG_RESPONSE;
    } else {
        Tag *t = pick(r);
        if (!t) {
            rc = RFID_RESULT_NO_TAG_RESPONSE;
        } else {
            if (r->op != OP_INVENTORY) epc_hex(t, accessed);
            rc = act(t, r, pwd, text);
            if (rc == RFID_RESULT_OK && r->sync) {
                put(r->out, text);
            } else if (rc == RFID_RESULT_OK) {
                lens[n] = (int)strlen(text);
                ids[n++] = push(type, text);
            }
        }
    }
    if (rc == RFID_RESULT_OK && !r->sync && r->cont) running = 1;
    h = hwnd;
    pthread_mutex_unlock(&mu);

    for (int i = 0; i < n && h; i++) {
        RFIDCALLBACKDATA cb = { type, ids[i], lens[i] };
        COPYDATA cd = { WM_RFID_RESPONSE, sizeof cb, &cb };
        ((Hwnd)h)((void *)h, WM_COPYDATA, 0, (intptr_t)&cd);
    }
    return rc;
}

/* ---- power, open, results ---- */

int RfidPowerOn(void) { return RFID_RESULT_OK; }

void RfidClose(void)
{
    pthread_mutex_lock(&mu);
    is_open = running = 0;
    pthread_mutex_unlock(&mu);
}

void RfidPowerOff(void) { RfidClose(); }

int RfidOpen(void)
{
    pthread_mutex_lock(&mu);
    load_field();
    accessed[0] = 0;
    is_open = 1;
    running = 0;
    pthread_mutex_unlock(&mu);
    return RFID_RESULT_OK;
}

int RfidIsOpen(void) { return is_open; }

int RfidIsRunning(void) { return running; }

int RfidStop(void)
{
    running = 0;
    return RFID_RESULT_OK;
}

int RfidStopEx(int block)
{
    (void)block;
    return RfidStop();
}

int RfidSetHwnd(intptr_t hWnd)
{
    hwnd = hWnd;
    return RFID_RESULT_OK;
}

int RfidGetResult(uint16_t *szResult, int CallbackType, intptr_t wParam, intptr_t lParam)
{
    int rc = RFID_RESULT_OK;
    (void)lParam;
    if (!szResult) return RFID_RESULT_OK;
    pthread_mutex_lock(&mu);
    if (wParam < 0 || wParam >= RING || ring[wParam].type != CallbackType)
        rc = RFID_BAD_PARAMETER;
    else
        put(szResult, ring[wParam].text);
    pthread_mutex_unlock(&mu);
    return rc;
}

int RfidGetAccessedEPC(uint16_t *accessedEPC)
{
    if (!is_open) return RFID_COMMUNICATION_ERROR_UNINIT;
    if (!accessedEPC) return RFID_BAD_PARAMETER;
    pthread_mutex_lock(&mu);
    put(accessedEPC, accessed);
    pthread_mutex_unlock(&mu);
    return RFID_RESULT_OK;
}

/* ---- tag operations ---- */

int RfidReadEPC(int sync, int readType, const RFIDMASKPARAMS *mask, uint16_t *EpcData)
{
    Req r = { .op = OP_INVENTORY, .sync = sync, .cont = readType != 0, .out = EpcData };
    return run(&r, mask_std(&r, mask));
}

int RfidReadEPCEx(int sync, int readType, const RFIDMASKPARAMS_EX *mask, uint16_t *EpcData)
{
    Req r = { .op = OP_INVENTORY, .sync = sync, .cont = readType != 0, .out = EpcData };
    return run(&r, mask_ex(&r, mask));
}

int RfidReadEPCEx2(int sync, int readType, const RFIDSELMASKPARAMS_EX *masks, uint32_t nMasks, uint16_t *EpcData)
{
    Req r = { .op = OP_INVENTORY, .sync = sync, .cont = readType != 0, .out = EpcData };
    return run(&r, mask_sel(&r, masks, nMasks));
}

int RfidReadMemBank(int sync, int bank, uint32_t wordPtr, uint32_t wordCount, int cont,
                    const uint16_t *pwd, const RFIDMASKPARAMS *mask, uint16_t *MemBankData)
{
    Req r = { .op = OP_READ, .sync = sync, .cont = cont, .bank = bank, .ptr = wordPtr, .cnt = wordCount,
              .pwd = pwd, .out = MemBankData };
    return run(&r, mask_std(&r, mask));
}

int RfidReadMemBankEx(int sync, int bank, uint32_t wordPtr, uint32_t wordCount, int cont,
                      const uint16_t *pwd, const RFIDMASKPARAMS_EX *mask, uint16_t *MemBankData)
{
    Req r = { .op = OP_READ, .sync = sync, .cont = cont, .bank = bank, .ptr = wordPtr, .cnt = wordCount,
              .pwd = pwd, .out = MemBankData };
    return run(&r, mask_ex(&r, mask));
}

int RfidReadMemBankEx2(int sync, int bank, uint32_t wordPtr, uint32_t wordCount, int cont, const uint16_t *pwd,
                       const RFIDSELMASKPARAMS_EX *masks, uint32_t nMasks, uint16_t *MemBankData)
{
    Req r = { .op = OP_READ, .sync = sync, .cont = cont, .bank = bank, .ptr = wordPtr, .cnt = wordCount,
              .pwd = pwd, .out = MemBankData };
    return run(&r, mask_sel(&r, masks, nMasks));
}

int RfidWriteMemBank(int sync, int bank, uint32_t wordPtr, const uint16_t *Data, int cont,
                     const uint16_t *pwd, const RFIDMASKPARAMS *mask)
{
    Req r = { .op = OP_WRITE, .sync = sync, .cont = cont, .bank = bank, .ptr = wordPtr, .data = Data, .pwd = pwd };
    return run(&r, mask_std(&r, mask));
}

int RfidWriteMemBankEx(int sync, int bank, uint32_t wordPtr, const uint16_t *Data, int cont,
                       const uint16_t *pwd, const RFIDMASKPARAMS_EX *mask)
{
    Req r = { .op = OP_WRITE, .sync = sync, .cont = cont, .bank = bank, .ptr = wordPtr, .data = Data, .pwd = pwd };
    return run(&r, mask_ex(&r, mask));
}

int RfidWriteMemBankEx2(int sync, int bank, uint32_t wordPtr, const uint16_t *Data, int cont,
                        const uint16_t *pwd, const RFIDSELMASKPARAMS_EX *masks, uint32_t nMasks)
{
    Req r = { .op = OP_WRITE, .sync = sync, .cont = cont, .bank = bank, .ptr = wordPtr, .data = Data, .pwd = pwd };
    return run(&r, mask_sel(&r, masks, nMasks));
}

/* The request of the six lock and unlock functions below, from their parameters. */
#define LOCK_REQ(opcode) { .op = (opcode), .sync = sync, .cont = cont, .pwd = pwd, \
                           .field = lf ? lf->LockField : -1, .state = lf ? lf->State : 0 }

int RfidLockField(int sync, const LOCKUNLOCKFIELD *lf, int cont, const uint16_t *pwd, const RFIDMASKPARAMS *mask)
{
    Req r = LOCK_REQ(OP_LOCK);
    return run(&r, mask_std(&r, mask));
}

int RfidLockFieldEx(int sync, const LOCKUNLOCKFIELD *lf, int cont, const uint16_t *pwd, const RFIDMASKPARAMS_EX *mask)
{
    Req r = LOCK_REQ(OP_LOCK);
    return run(&r, mask_ex(&r, mask));
}

int RfidLockFieldEx2(int sync, const LOCKUNLOCKFIELD *lf, int cont, const uint16_t *pwd,
                     const RFIDSELMASKPARAMS_EX *masks, uint32_t nMasks)
{
    Req r = LOCK_REQ(OP_LOCK);
    return run(&r, mask_sel(&r, masks, nMasks));
}

int RfidUnLockField(int sync, const LOCKUNLOCKFIELD *lf, int cont, const uint16_t *pwd, const RFIDMASKPARAMS *mask)
{
    Req r = LOCK_REQ(OP_UNLOCK);
    return run(&r, mask_std(&r, mask));
}

int RfidUnLockFieldEx(int sync, const LOCKUNLOCKFIELD *lf, int cont, const uint16_t *pwd,
                      const RFIDMASKPARAMS_EX *mask)
{
    Req r = LOCK_REQ(OP_UNLOCK);
    return run(&r, mask_ex(&r, mask));
}

int RfidUnLockFieldEx2(int sync, const LOCKUNLOCKFIELD *lf, int cont, const uint16_t *pwd,
                       const RFIDSELMASKPARAMS_EX *masks, uint32_t nMasks)
{
    Req r = LOCK_REQ(OP_UNLOCK);
    return run(&r, mask_sel(&r, masks, nMasks));
}

/* bSecured is accepted and ignored: the field is permalocked either way. */
int RfidPermalock(int sync, int field, int bSecured, int cont, const uint16_t *pwd, const RFIDMASKPARAMS *mask)
{
    Req r = { .op = OP_PERMALOCK, .sync = sync, .cont = cont, .pwd = pwd, .field = field };
    (void)bSecured;
    return run(&r, mask_std(&r, mask));
}

int RfidPermalockEx(int sync, int field, int bSecured, int cont, const uint16_t *pwd, const RFIDMASKPARAMS_EX *mask)
{
    Req r = { .op = OP_PERMALOCK, .sync = sync, .cont = cont, .pwd = pwd, .field = field };
    (void)bSecured;
    return run(&r, mask_ex(&r, mask));
}

int RfidPermalockEx2(int sync, int field, int bSecured, int cont, const uint16_t *pwd,
                     const RFIDSELMASKPARAMS_EX *masks, uint32_t nMasks)
{
    Req r = { .op = OP_PERMALOCK, .sync = sync, .cont = cont, .pwd = pwd, .field = field };
    (void)bSecured;
    return run(&r, mask_sel(&r, masks, nMasks));
}

int RfidKillTag(int sync, const uint16_t *killPwd, int cont, const RFIDMASKPARAMS *mask)
{
    Req r = { .op = OP_KILL, .sync = sync, .cont = cont, .pwd = killPwd };
    return run(&r, mask_std(&r, mask));
}

int RfidKillTagEx(int sync, const uint16_t *killPwd, int cont, const RFIDMASKPARAMS_EX *mask)
{
    Req r = { .op = OP_KILL, .sync = sync, .cont = cont, .pwd = killPwd };
    return run(&r, mask_ex(&r, mask));
}

int RfidKillTagEx2(int sync, const uint16_t *killPwd, int cont, const RFIDSELMASKPARAMS_EX *masks, uint32_t nMasks)
{
    Req r = { .op = OP_KILL, .sync = sync, .cont = cont, .pwd = killPwd };
    return run(&r, mask_sel(&r, masks, nMasks));
}

int RfidAlienBlockReadLock(int sync, int bank, uint8_t lockMask, int cont, const uint16_t *pwd,
                           const RFIDMASKPARAMS *mask)
{
    Req r = { .op = OP_ALIEN, .sync = sync, .cont = cont, .bank = bank, .alien = lockMask, .pwd = pwd };
    return run(&r, mask_std(&r, mask));
}

int RfidAlienBlockReadLockEx(int sync, int bank, uint8_t lockMask, int cont, const uint16_t *pwd,
                             const RFIDMASKPARAMS_EX *mask)
{
    Req r = { .op = OP_ALIEN, .sync = sync, .cont = cont, .bank = bank, .alien = lockMask, .pwd = pwd };
    return run(&r, mask_ex(&r, mask));
}

int RfidAlienBlockReadLockEx2(int sync, int bank, uint8_t lockMask, int cont, const uint16_t *pwd,
                              const RFIDSELMASKPARAMS_EX *masks, uint32_t nMasks)
{
    Req r = { .op = OP_ALIEN, .sync = sync, .cont = cont, .bank = bank, .alien = lockMask, .pwd = pwd };
    return run(&r, mask_sel(&r, masks, nMasks));
}

/* ReadLock 1 permalocks the blocks whose bit is set; ReadLock 0 reports (async) the current masks in hex. */
int RfidBlockPermalockEx3(int sync, uint32_t readLock, int bank, uint32_t blockPtr, uint8_t blockRange,
                          const uint16_t *blockMask, int cont, const uint16_t *pwd, const RFIDMASKPARAMS *mask)
{
    Req r = { .op = OP_BLOCK, .sync = sync, .cont = cont, .bank = bank, .ptr = blockPtr, .readlock = readLock,
              .range = blockRange, .bmask = blockMask, .pwd = pwd };
    return run(&r, mask_std(&r, mask));
}

int RfidBlockPermalockEx4(int sync, uint32_t readLock, int bank, uint32_t blockPtr, uint8_t blockRange,
                          const uint16_t *blockMask, int cont, const uint16_t *pwd, const RFIDMASKPARAMS_EX *mask)
{
    Req r = { .op = OP_BLOCK, .sync = sync, .cont = cont, .bank = bank, .ptr = blockPtr, .readlock = readLock,
              .range = blockRange, .bmask = blockMask, .pwd = pwd };
    return run(&r, mask_ex(&r, mask));
}

int RfidBlockPermalockEx5(int sync, uint32_t readLock, int bank, uint32_t blockPtr, uint8_t blockRange,
                          const uint16_t *blockMask, int cont, const uint16_t *pwd,
                          const RFIDSELMASKPARAMS_EX *masks, uint32_t nMasks)
{
    Req r = { .op = OP_BLOCK, .sync = sync, .cont = cont, .bank = bank, .ptr = blockPtr, .readlock = readLock,
              .range = blockRange, .bmask = blockMask, .pwd = pwd };
    return run(&r, mask_sel(&r, masks, nMasks));
}

int RfidBlockPermalock(int sync, uint32_t readLock, int bank, uint32_t blockPtr, uint16_t blockMask, int cont,
                       const uint16_t *pwd, const RFIDMASKPARAMS *mask)
{
    return RfidBlockPermalockEx3(sync, readLock, bank, blockPtr, 1, &blockMask, cont, pwd, mask);
}

int RfidBlockPermalockEx(int sync, uint32_t readLock, int bank, uint32_t blockPtr, uint16_t blockMask, int cont,
                         const uint16_t *pwd, const RFIDMASKPARAMS_EX *mask)
{
    return RfidBlockPermalockEx4(sync, readLock, bank, blockPtr, 1, &blockMask, cont, pwd, mask);
}

int RfidBlockPermalockEx2(int sync, uint32_t readLock, int bank, uint32_t blockPtr, uint16_t blockMask, int cont,
                          const uint16_t *pwd, const RFIDSELMASKPARAMS_EX *masks, uint32_t nMasks)
{
    return RfidBlockPermalockEx5(sync, readLock, bank, blockPtr, 1, &blockMask, cont, pwd, masks, nMasks);
}

/* ---- settings ---- */

/* OK when the module is open and the output pointer is usable. */
static int ready(const void *p)
{
    if (!is_open) return RFID_COMMUNICATION_ERROR_UNINIT;
    return p ? RFID_RESULT_OK : RFID_BAD_PARAMETER;
}

static int set_u32(uint32_t *dst, uint32_t v, uint32_t max)
{
    if (!is_open) return RFID_COMMUNICATION_ERROR_UNINIT;
    if (v > max) return RFID_BAD_PARAMETER;
    *dst = v;
    return RFID_RESULT_OK;
}

static int get_u32(uint32_t *dst, uint32_t v)
{
    int rc = ready(dst);
    if (!rc) *dst = v;
    return rc;
}

int RfidSetDefault(void)
{
    if (!is_open) return RFID_COMMUNICATION_ERROR_UNINIT;
    cfg = (Cfg)CFG_DEFAULTS;
    return RFID_RESULT_OK;
}

int RfidSetQValue(uint32_t q) { return set_u32(&cfg.q, q, 15); }
int RfidGetQValue(uint32_t *q) { return get_u32(q, cfg.q); }
int RfidSetPowerLevel(uint32_t level) { return set_u32(&cfg.power, level, 30); }
int RfidGetPowerLevel(uint32_t *level) { return get_u32(level, cfg.power); }
int RfidSetOperationTime(uint32_t t) { return set_u32(&cfg.optime, t, 65535); }
int RfidGetOperationTime(uint32_t *t) { return get_u32(t, cfg.optime); }
int RfidSetSession(int session) { return set_u32(&cfg.session, (uint32_t)session, 3); }
int RfidSetLbtChState(uint32_t state) { return set_u32(&cfg.lbt_ch_state, state, UINT32_MAX); }
int RfidGetLbtChState(uint32_t *state) { return get_u32(state, cfg.lbt_ch_state); }
int RfidSetChannelState(uint32_t state) { return set_u32(&cfg.ch_state, state, UINT32_MAX); }
int RfidGetChannelState(uint32_t *state) { return get_u32(state, cfg.ch_state); }
int RfidGetLbtTime(uint32_t *t) { return get_u32(t, cfg.lbt_time); }
int RfidSetAirDuty(uint32_t duty) { return set_u32(&cfg.air_duty, duty, 100); }
int RfidGetXcvrMaxPwr(uint32_t *pwr) { return get_u32(pwr, 30); }

int RfidGetSession(int *session)
{
    int rc = ready(session);
    if (!rc) *session = (int)cfg.session;
    return rc;
}

int RfidGetInventoryTarget(uint8_t *target)
{
    int rc = ready(target);
    if (!rc) *target = cfg.target;
    return rc;
}

/* SESSION_TARGET A, B, AB, BA */
int RfidSetInventoryTarget(uint8_t target)
{
    if (!is_open) return RFID_COMMUNICATION_ERROR_UNINIT;
    if (target > 3) return RFID_BAD_PARAMETER;
    cfg.target = target;
    return RFID_RESULT_OK;
}

/* LBT is only there in the European modes. */
int RfidSetLbtTime(uint32_t t)
{
    if (!is_open) return RFID_COMMUNICATION_ERROR_UNINIT;
    if (!cfg.euro) return RFID_COMMUNICATION_ERROR_SALEN;
    cfg.lbt_time = t;
    return RFID_RESULT_OK;
}

int RfidGetSelects(void) { return cfg.selects; }

int RfidSetSelects(int n)
{
    if (!is_open) return RFID_COMMUNICATION_ERROR_UNINIT;
    if (n < 0 || n > 255) return RFID_BAD_PARAMETER;
    cfg.selects = n;
    return RFID_RESULT_OK;
}

int RfidSetAirDura(const AIRDURAPARAMS *p)
{
    int rc = ready(p);
    if (!rc) cfg.air_dura = *p;
    return rc;
}

int RfidGetHoppingMode(int *mode)
{
    int rc = ready(mode);
    if (!rc) *mode = cfg.hopping;
    return rc;
}

int RfidGetEuroMode(uint32_t *mode)
{
    if (ready(mode)) return 0;
    *mode = cfg.euro;
    return 1;
}

/* 1 EURO_MODE_HOP, 2 EURO_MODE_FIX */
int RfidSetEuroMode(uint32_t mode)
{
    if (!is_open || (mode != 1 && mode != 2)) return 0;
    cfg.euro = mode;
    return 1;
}

int RfidCWEnable(int enable)
{
    if (!is_open) return RFID_COMMUNICATION_ERROR_UNINIT;
    cfg.cw = enable != 0;
    return RFID_RESULT_OK;
}

/* Stored only: the results carry no extended information. */
int RfidSetExtInfoEnable(int enable)
{
    if (!is_open) return RFID_COMMUNICATION_ERROR_UNINIT;
    cfg.ext_info = enable != 0;
    return RFID_RESULT_OK;
}

int RfidSetExtInfoEnableEx(uint8_t info, int enable)
{
    if (!is_open) return RFID_COMMUNICATION_ERROR_UNINIT;
    cfg.ext[info] = enable != 0;
    return RFID_RESULT_OK;
}

/* Tag focus works in session 1 only. */
int RfidSetTagFocus(int enable)
{
    if (!is_open) return RFID_COMMUNICATION_ERROR_UNINIT;
    if (enable && cfg.session != 1) return RFID_BAD_PARAMETER;
    cfg.tag_focus = enable != 0;
    return RFID_RESULT_OK;
}

int RfidGetTagFocusStatus(int *enable)
{
    int rc = ready(enable);
    if (!rc) *enable = cfg.tag_focus;
    return rc;
}

/* ---- information and registers ---- */

static int put_info(uint16_t *dst, const char *text)
{
    int rc = ready(dst);
    if (!rc) put(dst, text);
    return rc;
}

int RfidGetFirmwareVersion(uint16_t *version) { return put_info(version, "STANDIN 1.0.0"); }
int RfidGetProtocolVersion(uint16_t *version) { return put_info(version, "EPC Class1 Gen2 V1.2.0"); }
int RfidGetOemId(uint16_t *id) { return put_info(id, "ATID-STANDIN"); }

/* 5: the wrapper's MODULE_TYPE_I2000 */
uint32_t RfidGetModuleType(void) { return 5; }

enum { REG_R1000_MAC, REG_R1000, REG_R2000 };

static int reg_get(int kind, int bank, uint16_t reg, uint32_t *value)
{
    if (!is_open || !value) return 0;
    *value = 0;
    for (int i = 0; i < nregs; i++)
        if (regs[i].kind == kind && regs[i].bank == bank && regs[i].reg == reg) *value = regs[i].val;
    return 1;
}

static int reg_set(int kind, int bank, uint16_t reg, uint32_t value)
{
    int i = 0;
    if (!is_open) return 0;
    while (i < nregs && !(regs[i].kind == kind && regs[i].bank == bank && regs[i].reg == reg)) i++;
    if (i == (int)(sizeof regs / sizeof regs[0])) return 0;
    if (i == nregs) nregs++;
    regs[i].kind = kind;
    regs[i].bank = bank;
    regs[i].reg = reg;
    regs[i].val = value;
    return 1;
}

int RfidGetR1000MacReg(uint16_t reg, uint32_t *value) { return reg_get(REG_R1000_MAC, 0, reg, value); }
int RfidSetR1000MacReg(uint16_t reg, uint32_t value) { return reg_set(REG_R1000_MAC, 0, reg, value); }
int RfidGetR1000Reg(int bank, uint16_t reg, uint32_t *value) { return reg_get(REG_R1000, bank, reg, value); }
int RfidSetR1000Reg(int bank, uint16_t reg, uint32_t value) { return reg_set(REG_R1000, bank, reg, value); }
int RfidGetR2000Reg(int bank, uint16_t reg, uint32_t *value) { return reg_get(REG_R2000, bank, reg, value); }
int RfidSetR2000Reg(int bank, uint16_t reg, uint32_t value) { return reg_set(REG_R2000, bank, reg, value); }
