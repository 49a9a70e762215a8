/*
 * Stand-in FTDI driver (see ftd2xx.c): the dosimeter in the cradle. It answers the cradle
 * requests from its own state: serial number, clock, connection status, energy counters, a
 * 128 KiB external flash kept in a file, cradle power mode, operating mode (application or boot
 * loader) and a 64 KiB internal flash.
 * A new flash is formatted like a dosimeter worn for LOG_DAYS days at FTSTUB_PDM_DOSE_RATE (uSv/h):
 * the four log headers at 0x0C00 and the hour and second logs in the layout of the program's
 * LogHeaders and DoseLog, version handlers and settings blank. The dosimeter is loaded from its
 * settings at the first request and whenever its serial number or flash file setting changes;
 * loading carries its hour log on up to now.
 */
#include "stub.h"

typedef struct {
	uint32_t serial;
	long clock_offset;  /* device clock minus real clock, seconds */
	uint8_t flash[FLASH_SIZE];
	const char *flash_file;
	uint8_t power;            /* cradle power mode (PowerMode flags, 1 = on) */
	uint8_t mode;             /* operating mode: 0x50 online in cradle, 0x42 boot loader */
	uint8_t intflash[0x10000]; /* internal flash, 16-bit addresses */
} dosimeter_t;

static dosimeter_t pdm;
static char loaded[300];  /* the serial number and flash file settings loaded */
static int formatted;
static double dose_rate;  /* uSv/h */

void pdm_init(void)
{
	memset(pdm.flash, 0xFF, FLASH_SIZE);
	memset(pdm.intflash, 0xFF, sizeof pdm.intflash);
	pdm.mode = 0x50;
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


/* Dose logs: each header (64 bytes) holds start time, start address, total size, log type (u16),
 * current pointer, status, wrap-around. Hour log sample i (2 bytes, UCF counts of 0.0256 uSv) ends
 * at start + i hours; a second log sample (6 bytes) is its time and UCF counts of 0.36 uSv/h. */
#define HEADERS 0x0C00
#define LOG_DAYS 14
enum { SECOND_LOG = 1, HOUR_LOG = 2, HP007_LOG = 3, EVENT_LOG = 5 };

/* UCF: 4-bit shift, 12-bit mantissa under an implied 0x1000 (the program's UCFSerializer). */
static uint16_t ucf(double v)
{
	int e = 0;
	while (e < 15 && v + 0x1000 >= (double)(0x2000 << e)) e++;
	int m = (int)((v + 0x1000) / (1 << e) + 0.5) - 0x1000;
	return e << 12 | (m > 0xFFF ? 0xFFF : m);
}
static double ucf_value(uint32_t d) { return (double)((int64_t)((d & 0xFFF) + 0x1000) << (d >> 12)) - 0x1000; }

static uint8_t *log_header(uint32_t type)
{
	for (int i = 0; i < 4; i++)
		if (get16(pdm.flash + HEADERS + 64 * i + 12) == type) return pdm.flash + HEADERS + 64 * i;
	return NULL;
}

static void set_header(int i, uint32_t type, int32_t start, uint32_t addr, uint32_t size, uint32_t pointer)
{
	uint8_t *h = pdm.flash + HEADERS + 64 * i;
	memset(h, 0, 64);
	put32(h, start); put32(h + 4, addr); put32(h + 8, size); put16(h + 12, type); put32(h + 14, pointer);
}

/* Units that the rate gives from time 0 to i (hours or seconds), rounded; differences of them carry the rounding on. */
static double counts(double rate, double unit, uint32_t i) { return (double)(int64_t)(rate * i / unit + 0.5); }

/* Writes an hour sample for every hour ended since the last one, at the configured rate. */
static void log_to_now(void)
{
	uint8_t *h = log_header(HOUR_LOG);
	if (!h || get32(h + 4) + get32(h + 8) > FLASH_SIZE) return;
	uint32_t ptr = get32(h + 14);
	for (; ptr + 2 <= get32(h + 8) && (int32_t)get32(h) + (int64_t)ptr / 2 * 3600 <= pdm_now(); ptr += 2)
		put16(pdm.flash + get32(h + 4) + ptr, ucf(counts(dose_rate, 0.0256, ptr / 2 + 1) - counts(dose_rate, 0.0256, ptr / 2)));
	put32(h + 14, ptr);
}

/* Hour log up to the last full hour; the log's third hour also in seconds (at 1000 times the
 * rate, more than the hour holds, when FTSTUB_PDM_INCONSISTENT is set); empty event and HP(0.07) logs. */
static void pdm_format(void)
{
	int32_t start = pdm_now() / 3600 * 3600 - LOG_DAYS * 86400;
	double rate = dose_rate * (setting("FTSTUB_PDM_INCONSISTENT", NULL) ? 1000 : 1);
	set_header(0, HOUR_LOG, start, 0x1000, 0x4000, 0);
	set_header(1, SECOND_LOG, start + 3601, 0x5000, 0x6000, 3599 * 6);
	set_header(2, EVENT_LOG, start, 0xB000, 0x1000, 0);
	set_header(3, HP007_LOG, start, 0xC000, 0x1000, 0);
	for (uint32_t s = 1; s < 3600; s++) {
		put32(pdm.flash + 0x5000 + 6 * (s - 1), start + 3600 + s);
		put16(pdm.flash + 0x5000 + 6 * (s - 1) + 4, ucf(counts(rate, 0.36, s) - counts(rate, 0.36, s - 1)));
	}
	formatted = 1;
}

/* The docked dosimeter: serial number, dose rate, flash from its file (a new file is formatted). */
static void pdm_load(void)
{
	pdm.serial = (uint32_t)strtoul(setting("FTSTUB_PDM_SERIAL", "12345"), NULL, 0);
	dose_rate = atof(setting("FTSTUB_PDM_DOSE_RATE", "0.256"));
	pdm.flash_file = setting("FTSTUB_PDM_FLASH", NULL);
	FILE *f = pdm.flash_file ? fopen(pdm.flash_file, "rb") : NULL;
	if (f) {
		fread(pdm.flash, 1, FLASH_SIZE, f);
		fclose(f);
	} else if (pdm.flash_file || !formatted) {
		memset(pdm.flash, 0xFF, FLASH_SIZE);
		pdm_format();
	}
	log_to_now();
	pdm_save_flash();
}

/* The dose of the hour log, uSv. */
static double total_dose(void)
{
	uint8_t *h = log_header(HOUR_LOG);
	double total = 0;
	for (uint32_t i = 0; h && i + 2 <= get32(h + 14) && get32(h + 4) + i + 2 <= FLASH_SIZE; i += 2)
		total += ucf_value(get16(pdm.flash + get32(h + 4) + i)) * 0.0256;
	return total;
}

/* 20-byte energy counters (CPU, radio, EEPROM, ASIC; reset time): used since the hour log began. */
static uint32_t energy(uint8_t *out)
{
	uint8_t *h = log_header(HOUR_LOG), *s = log_header(SECOND_LOG);
	int32_t reset = h ? (int32_t)get32(h) : pdm_now();
	uint32_t worn = pdm_now() - reset, eeprom = (h ? get32(h + 14) : 0) + (s ? get32(s + 14) : 0);
	memset(out, 0, 20);
	put32(out, 40 * worn); put32(out + 8, eeprom); put32(out + 12, 25 * worn); put32(out + 16, reset);
	return 65 * worn + eeprom;
}

/* 40-byte connection status (RemoteConnection 0x21 / 0x23): clock, log pointers, total dose, the
 * dose of the hour going on, energy used. */
static void connection_status(uint8_t *s)
{
	uint8_t *sec = log_header(SECOND_LOG), *hour = log_header(HOUR_LOG), e[20];
	int64_t dose = (int64_t)(total_dose() * 10000);
	memset(s, 0, 40);
	put32(s, pdm_now());
	if (sec) { put32(s + 4, get32(sec)); put16(s + 16, get32(sec + 14)); s[18] = get32(sec + 14) >> 16; s[19] = sec[19]; }
	if (hour) {
		put16(s + 20, get32(hour + 14)); s[22] = get32(hour + 14) >> 16; s[23] = hour[19];
		put16(s + 32, ucf(dose_rate * (pdm_now() - (int32_t)get32(hour) - ((int32_t)get32(hour + 14) / 2 - 1) * 3600) / 3600 / 0.0256));
	}
	put32(s + 24, dose); put32(s + 28, dose >> 32);
	put32(s + 36, energy(e));
}

/* Answers one request frame of the dosimeter; data holds n bytes after main and sub. */
void pdm_request(port_t *p, uint8_t main, uint8_t sub, const uint8_t *data, int n)
{
	int get = sub & 0x40, code = sub & 0x3F;
	uint8_t out[252];

	char settings[300];
	snprintf(settings, sizeof settings, "%s|%s", setting("FTSTUB_PDM_SERIAL", ""), setting("FTSTUB_PDM_FLASH", ""));
	if (strcmp(settings, loaded)) { strcpy(loaded, settings); pdm_load(); }

	if (main == 0x41 && code == 0x21 && get) {          /* serial number */
		put32(out, pdm.serial);
		reply(p, main, sub, out, 4);
	} else if (main == 0x41 && code == 0x21 && n >= 4) { /* set serial number */
		pdm.serial = get32(data);
		reply_status(p, main, sub, 1);
	} else if (main == 0x40 && get && code >= 0x21 && code <= 0x24) { /* firmware: main, boot, processor, product */
		static const char *version[] = { "1.0", "1.0" };
		if (code < 0x23) { strcpy((char *)out, version[code - 0x21]); reply(p, main, sub, out, 4); }
		else { put16(out, code == 0x23 ? 2274 : 1); reply(p, main, sub, out, 2); }
	} else if (main == 0x45 && get && code == 0x21) {   /* operating mode */
		reply(p, main, sub, &pdm.mode, 1);
	} else if (main == 0x45 && !get && code >= 0x22 && code <= 0x24) { /* soft reset, run main, run boot */
		int ok = code < 0x24 || (n >= 4 && get32(data) == 1122334455u);
		if (ok) pdm.mode = code == 0x24 ? 0x42 : 0x50;
		reply_status(p, main, sub, ok);
	} else if (main == 0x42 && code == 0x21 && n >= 4) { /* internal flash read / write, at most 42 bytes */
		uint32_t addr = get16(data), len = get16(data + 2);
		if (len > 42 || addr + len > sizeof pdm.intflash || (!get && 4 + (int)len > n)) { reply_status(p, main, sub, 0); return; }
		if (get) { memcpy(out, data, 4); memcpy(out + 4, pdm.intflash + addr, len); reply(p, main, sub, out, 4 + len); return; }
		memcpy(pdm.intflash + addr, data + 4, len);
		out[0] = 1; out[1] = 0; memcpy(out + 2, data, 4);
		reply(p, main, sub, out, 6);
	} else if (main == 0x28 && code == 0x21) {          /* cradle power mode get / set */
		if (get) { reply(p, main, sub, &pdm.power, 1); return; }
		if (n >= 1) pdm.power = data[0];
		reply_status(p, main, sub, n >= 1);
	} else if (main == 0x28 && !get && (code == 0x24 || code == 0x25)) { /* power on / off */
		pdm.power = code == 0x24;
		reply_status(p, main, sub, 1);
	} else if (main == 0x62 && get && code == 0x21) {   /* current HP10 dose (x 10000, 8 bytes), time */
		int64_t dose = (int64_t)(total_dose() * 10000);
		put32(out, dose); put32(out + 4, dose >> 32);
		put32(out + 8, pdm_now());
		reply(p, main, sub, out, 12);
	} else if (main == 0x66 && !get && code == 0x21 && n >= 4) { /* reset dose log: the logs whose flag is set */
		static const uint8_t flag[] = { 0, 0x01, 0x02, 0x08, 0x04 }; /* by log type: second, hour, HP(0.07), HP(3) */
		for (int i = 0; i < 4; i++) {
			uint8_t *h = pdm.flash + 3072 + 64 * i;
			uint32_t type = get16(h + 12), start = get32(h + 4), size = get32(h + 8);
			if (type < 5 && (data[2] & flag[type]) && start + size <= FLASH_SIZE) {
				memset(pdm.flash + start, 0xFF, size);
				put32(h, pdm_now()); put32(h + 14, 0); h[19] = 0;
			}
		}
		pdm_save_flash();
		reply_status(p, main, sub, 1);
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
		energy(out);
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
