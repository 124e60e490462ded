/* Stand-in for the native driver pac_i8084W.dll and the counter/frequency input module it drives,
   neither of which exists on this machine. It keeps each slot's settings, counters and EEPROM in
   memory, so every call of pac8084W can run; stub_i8084W_Input stands for a signal on an input. */
#include <stdint.h>
#include <string.h>

#define STUB_VERSION 0x0100
#define SLOTS 8
#define CHANNELS 8
#define EEP_WORDS 256

typedef struct
{
    int32_t mode, xorReg, lpfStatus, freqMode, edgeMode;
    uint16_t lpfUs, timeout;
} Settings;

typedef struct
{
    Settings set[CHANNELS];
    int64_t count[CHANNELS];
    uint32_t hz[CHANNELS];
    int32_t eep[EEP_WORDS];
} Slot;

static Slot slots[SLOTS];

static int okSlot(int32_t slot) { return slot >= 0 && slot < SLOTS; }
static int ok(int32_t slot, int32_t ch) { return okSlot(slot) && ch >= 0 && ch < CHANNELS; }
#define SET(slot, ch) slots[slot].set[ch]

int16_t pac_i8084W_GetLibVersion(void) { return STUB_VERSION; }

int16_t pac_i8084W_GetFirmwareVersion(int32_t slot, int16_t *firmware)
{
    if (!okSlot(slot)) return -1;
    *firmware = STUB_VERSION;
    return 0;
}

void pac_i8084W_GetLibDate(uint8_t *libDate)
{
    strncpy((char *)libDate, __DATE__ " " __TIME__, 31);
    libDate[31] = 0;
}

int16_t pac_i8084W_InitDriver(int32_t slot) { return okSlot(slot) ? 0 : -1; }

int16_t pac_i8084W_SetChannelMode(int32_t slot, int32_t ch, int16_t mode)
{
    if (!ok(slot, ch)) return -1;
    SET(slot, ch).mode = mode;
    return 0;
}

int16_t pac_i8084W_ReadChannelMode(int32_t slot, int32_t ch, int32_t *mode)
{
    if (!ok(slot, ch)) return -1;
    *mode = SET(slot, ch).mode;
    return 0;
}

/* The count is one 64-bit total: its low 32 bits are the counter, the bits above the overflow. */
static int16_t readCnt(int32_t slot, int32_t ch, uint32_t *cnt, int32_t *overflow)
{
    if (!ok(slot, ch)) return -1;
    int64_t total = slots[slot].count[ch];
    *cnt = (uint32_t)total;
    *overflow = (int32_t)(total >> 32);
    return 0;
}

int16_t pac_i8084W_ReadCntUp(int32_t slot, int32_t ch, uint32_t *cnt, int32_t *overflow) { return readCnt(slot, ch, cnt, overflow); }
int16_t pac_i8084W_ReadCntPulseDir(int32_t slot, int32_t ch, int32_t *cnt, int32_t *overflow) { return readCnt(slot, ch, (uint32_t *)cnt, overflow); }
int16_t pac_i8084W_ReadCntUpDown(int32_t slot, int32_t ch, int32_t *cnt, int32_t *overflow) { return readCnt(slot, ch, (uint32_t *)cnt, overflow); }
int16_t pac_i8084W_ReadCntABPhase(int32_t slot, int32_t ch, int32_t *cnt, int32_t *overflow) { return readCnt(slot, ch, (uint32_t *)cnt, overflow); }

int16_t pac_i8084W_ReadFreq(int32_t slot, int32_t ch, uint32_t *freq)
{
    if (!ok(slot, ch)) return -1;
    *freq = slots[slot].hz[ch];
    return 0;
}

int16_t pac_i8084W_ReadFreq_Float(int32_t slot, int32_t ch, float *freq)
{
    if (!ok(slot, ch)) return -1;
    *freq = (float)slots[slot].hz[ch];
    return 0;
}

int16_t pac_i8084W_ClrCnt(int32_t slot, int32_t ch)
{
    if (!ok(slot, ch)) return -1;
    slots[slot].count[ch] = 0;
    return 0;
}

int16_t pac_i8084W_ClrCnt_All(int32_t slot)
{
    if (!okSlot(slot)) return -1;
    memset(slots[slot].count, 0, sizeof slots[slot].count);
    return 0;
}

void pac_i8084W_RecoverDefaultSetting(int32_t slot)
{
    if (okSlot(slot)) memset(slots[slot].set, 0, sizeof slots[slot].set);
}

int16_t pac_i8084W_ReadXorRegister(int32_t slot, int32_t ch, int32_t *xorReg)
{
    if (!ok(slot, ch)) return -1;
    *xorReg = SET(slot, ch).xorReg;
    return 0;
}

int16_t pac_i8084W_SetXorRegister(int32_t slot, int32_t ch, int16_t xorReg)
{
    if (!ok(slot, ch)) return -1;
    SET(slot, ch).xorReg = xorReg;
    return 0;
}

int16_t pac_i8084W_ReadLowPassFilter_Us(int32_t slot, int32_t ch, uint16_t *us)
{
    if (!ok(slot, ch)) return -1;
    *us = SET(slot, ch).lpfUs;
    return 0;
}

int16_t pac_i8084W_SetLowPassFilter_Us(int32_t slot, int32_t ch, uint16_t us)
{
    if (!ok(slot, ch)) return -1;
    SET(slot, ch).lpfUs = us;
    return 0;
}

void pac_i8084W_ReadLowPassFilter_Status(int32_t slot, int32_t ch, int32_t *status)
{
    if (ok(slot, ch)) *status = SET(slot, ch).lpfStatus;
}

void pac_i8084W_SetLowPassFilter_Status(int32_t slot, int32_t ch, int16_t status)
{
    if (ok(slot, ch)) SET(slot, ch).lpfStatus = status;
}

void pac_i8084W_ReadFreqMode(int32_t slot, int32_t ch, int32_t *mode)
{
    if (ok(slot, ch)) *mode = SET(slot, ch).freqMode;
}

void pac_i8084W_SetFreqMode(int32_t slot, int32_t ch, int16_t mode)
{
    if (ok(slot, ch)) SET(slot, ch).freqMode = mode;
}

/* The return is the value itself, so a slot or channel out of range reads 0. */
uint16_t pac_i8084W_ReadFreqTimeoutValue(int32_t slot, int32_t ch)
{
    return ok(slot, ch) ? SET(slot, ch).timeout : 0;
}

void pac_i8084W_SetFreqTimeoutValue(int32_t slot, int32_t ch, uint16_t timeout)
{
    if (ok(slot, ch)) SET(slot, ch).timeout = timeout;
}

/* The inputs rest low, so bit n is the low bit of channel n's XOR register. */
int16_t pac_i8084W_ReadDI_Xor(int32_t slot, int32_t *di)
{
    if (!okSlot(slot)) return -1;
    *di = 0;
    for (int ch = 0; ch < CHANNELS; ch++)
        *di |= (SET(slot, ch).xorReg & 1) << ch;
    return 0;
}

int16_t pac_i8084W_ReadDI_XorLPF(int32_t slot, int32_t *di) { return pac_i8084W_ReadDI_Xor(slot, di); }

int16_t pac_i8084W_SetEdgeDetectMode(int32_t slot, int32_t ch, int32_t edgeMode)
{
    if (!ok(slot, ch)) return -1;
    SET(slot, ch).edgeMode = edgeMode;
    return 0;
}

int16_t pac_i8084W_GetEdgeDetectMode(int32_t slot, int32_t ch, int32_t *edgeMode)
{
    if (!ok(slot, ch)) return -1;
    *edgeMode = SET(slot, ch).edgeMode;
    return 0;
}

int16_t pac_i8084W_EepWriteWord(int32_t slot, int32_t addr, int32_t value)
{
    if (!okSlot(slot) || addr < 0 || addr >= EEP_WORDS) return -1;
    slots[slot].eep[addr] = value;
    return 0;
}

int16_t pac_i8084W_EepReadWord(int32_t slot, int32_t addr, int32_t *value)
{
    if (!okSlot(slot) || addr < 0 || addr >= EEP_WORDS) return -1;
    *value = slots[slot].eep[addr];
    return 0;
}

/* The stand-in's own input: a signal on a channel, counting pulses (negative counts down) at hz. */
int16_t stub_i8084W_Input(int32_t slot, int32_t ch, int32_t pulses, uint32_t hz)
{
    if (!ok(slot, ch)) return -1;
    slots[slot].count[ch] += pulses;
    slots[slot].hz[ch] = hz;
    return 0;
}
