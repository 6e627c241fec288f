/* A plain stand-in for pac_i9093W.dll, the driver of the encoder card, for machines that have
 * neither the card nor its driver. It keeps the card's registers in memory; on the controller the
 * real driver takes its place. stub_i9093W_Move and stub_i9093W_Signal are the device's own side,
 * which no driver call does, for tests and tries. Status 0 is success, -1 a slot out of range or
 * not initialised, -2 a channel out of range; a call that fails writes none of its outputs. */
#include <string.h>

#define SLOTS 8
#define CHANNELS 3
#define LIB_VERSION 0x0101
#define FIRMWARE_VERSION 0x0200

typedef struct {
    int mode, xor, preset, filter, count, latched, first, next, distance;
    unsigned char exTrigMode, preSteps, trigOut;
} Channel;

static struct {
    int ready;
    unsigned char exSignal;
    Channel ch[CHANNELS];
} slots[SLOTS];

static short check(int slot, int ch)
{
    if (slot < 0 || slot >= SLOTS || !slots[slot].ready) return -1;
    if (ch < 0 || ch >= CHANNELS) return -2;
    return 0;
}

#define CH (&slots[slot].ch[ch])

#define GET(Get, T, field) \
    short Get(int slot, int ch, T *value) \
    { short e = check(slot, ch); if (!e) *value = CH->field; return e; }

#define SET_GET(Set, Get, T, field) \
    short Set(int slot, int ch, T value) \
    { short e = check(slot, ch); if (!e) CH->field = value; return e; } \
    GET(Get, T, field)

short pac_i9093W_GetLibVersion(void) { return LIB_VERSION; }

short pac_i9093W_GetFirmwareVersion(int slot)
{
    short e = check(slot, 0);
    return e ? e : FIRMWARE_VERSION;
}

void pac_i9093W_GetLibDate(unsigned char *libDate)
{
    strncpy((char *)libDate, __DATE__, 32);
}

short pac_i9093W_Init(int slot)
{
    if (slot < 0 || slot >= SLOTS) return -1;
    memset(&slots[slot], 0, sizeof slots[slot]);
    slots[slot].ready = 1;
    return 0;
}

SET_GET(pac_i9093W_SetMode, pac_i9093W_GetMode, int, mode)
SET_GET(pac_i9093W_SetXOR, pac_i9093W_GetXOR, int, xor)
SET_GET(pac_i9093W_SetPresetValue, pac_i9093W_GetPresetValue, int, preset)
SET_GET(pac_i9093W_SetLowPassFilter, pac_i9093W_GetLowPassFilter, int, filter)
SET_GET(pac_i9093W_SetExTrigMode, pac_i9093W_GetExTrigMode, unsigned char, exTrigMode)
SET_GET(pac_i9093W_SetTrigDistance, pac_i9093W_GetTrigDistance, int, distance)
SET_GET(pac_i9093W_SetPreTriggerSteps, pac_i9093W_GetPreTriggerSteps, unsigned char, preSteps)
SET_GET(pac_i9093W_ConfigTriggerOut, pac_i9093W_GetTriggerOutConfig, unsigned char, trigOut)
GET(pac_i9093W_GetFirstTrigPosition, int, first)
GET(pac_i9093W_ReadNextPosition, int, next)
GET(pac_i9093W_ReadLatchedPosition, int, latched)
GET(pac_i9093W_Read32BitEncoder, int, count)

short pac_i9093W_SetFirstTrigPosition(int slot, int ch, int position)
{
    short e = check(slot, ch);
    if (!e) CH->first = CH->next = position;
    return e;
}

short pac_i9093W_ClearNextPosition(int slot, int ch)
{
    short e = check(slot, ch);
    if (!e) CH->next = CH->first;
    return e;
}

short pac_i9093W_SetExSignal(int slot, unsigned char edge)
{
    short e = check(slot, 0);
    if (!e) slots[slot].exSignal = edge;
    return e;
}

short pac_i9093W_GetExSignal(int slot, unsigned char *edge)
{
    short e = check(slot, 0);
    if (!e) *edge = slots[slot].exSignal;
    return e;
}

short pac_i9093W_ResetEncoder(int slot, int ch)
{
    short e = check(slot, ch);
    if (!e) CH->count = CH->preset;
    return e;
}

short pac_i9093W_GetLineStatus(int slot, int ch, int *a, int *b, int *c)
{
    short e = check(slot, ch);
    if (e) return e;
    int phase = CH->count & 3;
    *a = phase == 1 || phase == 2;
    *b = phase >= 2;
    *c = CH->count == 0;
    return 0;
}

short pac_i9093W_GetIndex(int slot, int ch, int *c)
{
    short e = check(slot, ch);
    if (!e) *c = CH->count == 0;
    return e;
}

short stub_i9093W_Move(int slot, int ch, int steps)
{
    short e = check(slot, ch);
    if (e) return e;
    int dir = steps < 0 ? -1 : 1;
    for (; steps != 0; steps -= dir) {
        CH->count += dir;
        if (CH->trigOut && CH->distance > 0 && CH->count == CH->next) CH->next += CH->distance;
    }
    return 0;
}

short stub_i9093W_Signal(int slot)
{
    short e = check(slot, 0);
    if (!e)
        for (int ch = 0; ch < CHANNELS; ch++) CH->latched = CH->count;
    return e;
}
