/*
 * Stand-in FTDI driver (see ftd2xx.c): the dosimeter in the cradle. It answers the cradle
 * requests from its own state: serial number, clock, connection status, energy counters and a
 * 128 KiB external flash kept in a file.
 */
#include "stub.h"

typedef struct {
	uint32_t serial;
	long clock_offset;  /* device clock minus real clock, seconds */
	uint8_t flash[FLASH_SIZE];
	const char *flash_file;
} dosimeter_t;

static dosimeter_t pdm;
void pdm_init(void)
{
	pdm.serial = (uint32_t)strtoul(setting("FTSTUB_PDM_SERIAL", "12345"), NULL, 0);
	memset(pdm.flash, 0xFF, FLASH_SIZE);
	pdm.flash_file = getenv("FTSTUB_PDM_FLASH");
	if (pdm.flash_file && *pdm.flash_file) {
		FILE *f = fopen(pdm.flash_file, "rb");
		if (f) {
			fread(pdm.flash, 1, FLASH_SIZE, f);
			fclose(f);
		}
	} else {
		pdm.flash_file = NULL;
	}
}

static void pdm_save_flash(void)
{
	if (!pdm.flash_file) return;
	FILE *f = fopen(pdm.flash_file, "wb");
	if (f) {
		fwrite(pdm.flash, 1, FLASH_SIZE, f);
		fclose(f);
	}
}

/* Seconds since 2000-01-01 on the device clock. */
static int32_t pdm_now(void) { return (int32_t)(time(NULL) - EPOCH2000 + pdm.clock_offset); }


/* 40-byte connection status (RemoteConnection 0x21 / 0x23). */
static void connection_status(uint8_t *s)
{
	memset(s, 0, 40);
	put32(s, pdm_now());
}

/* Answers one request frame of the dosimeter; data holds n bytes after main and sub. */
void pdm_request(port_t *p, uint8_t main, uint8_t sub, const uint8_t *data, int n)
{
	int get = sub & 0x40, code = sub & 0x3F;
	uint8_t out[252];

	if (main == 0x41 && code == 0x21 && get) {          /* serial number */
		put32(out, pdm.serial);
		reply(p, main, sub, out, 4);
	} else if (main == 0x4B && code == 0x21 && get) {   /* current time: DateTime, PLT time */
		put32(out, pdm_now());
		put32(out + 4, 0);
		reply(p, main, sub, out, 8);
	} else if (main == 0x4B && !get && code >= 0x21 && code <= 0x24 && n >= 4) { /* set time */
		pdm.clock_offset += (int32_t)get32(data) - pdm_now();
		if (code == 0x21) {
			reply_status(p, main, sub, 1);
		} else {
			put32(out, pdm_now());
			out[4] = 0; /* SetDateTimeResultCode.Ok */
			reply(p, main, sub, out, 5);
		}
	} else if (main == 0x21 && code == 0x23 && get) {   /* connection status */
		connection_status(out);
		reply(p, main, sub, out, 40);
	} else if (main == 0x7A && code == 0x21 && get) {   /* energy counters, reset time */
		memset(out, 0, 20);
		reply(p, main, sub, out, 20);
	} else if (main == 0x43 && get && (code == 0x21 || code == 0x22) && n >= 6) { /* flash read */
		uint32_t addr = get32(data), len = get16(data + 4);
		uint32_t chunk = code == 0x21 ? 42 : 246;
		if (addr >= FLASH_SIZE) return;
		if (addr + len > FLASH_SIZE) len = FLASH_SIZE - addr;
		do {
			uint32_t k = len < chunk ? len : chunk;
			put32(out, addr); put16(out + 4, k);
			memcpy(out + 6, pdm.flash + addr, k);
			reply(p, main, sub, out, 6 + k);
			addr += k; len -= k;
		} while (len > 0 && code == 0x22);
	} else if (main == 0x43 && !get && code == 0x21 && n >= 6) { /* flash write */
		uint32_t addr = get32(data), len = get16(data + 4);
		if (addr + len > FLASH_SIZE || 6 + (int)len > n) { reply_status(p, main, sub, 0); return; }
		memcpy(pdm.flash + addr, data + 6, len);
		pdm_save_flash();
		reply_status(p, main, sub, 1);
	} else if (!get) {
		reply_status(p, main, sub, 1);
	}
}
