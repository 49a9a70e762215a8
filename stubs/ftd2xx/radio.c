/*
 * Stand-in FTDI driver (see ftd2xx.c): a radio base station behind a second adapter, listed
 * while FTSTUB_RADIO_SERIAL is set. It answers its own requests (serial number, firmware,
 * radio channel, the connected dosimeters) and, for a few simulated remote dosimeters, sends
 * the connect and disconnect events and one count report a second, and answers their flash
 * requests (a name and alarm settings in each dosimeter's own flash).
 *
 * Settings:
 *   FTSTUB_RADIO_SERIAL     serial number of the adapter (no default: without it there is no base station)
 *   FTSTUB_RADIO_UNPLUGGED  flag file: while it exists the adapter is unplugged
 *   FTSTUB_RADIO_PDMS       the remote dosimeters, "serial:µSv/h[:d],...": serial number and dose
 *                           rate; ":d" marks firmware that reports debug counts (DebugCountsData,
 *                           DbgCounts/ValueB) instead of counts info (CountsInfo, DbgCounts/ValueA)
 *   FTSTUB_RADIO_AWAY       file listing serial numbers of dosimeters out of radio range
 *
 * Radio framing, both ways: 02 L frame s, s = (L + sum of the frame bytes) & FF. Each good
 * frame is acknowledged with 06. Frames to a dosimeter are remote (type 0A, address = serial).
 */
#include "stub.h"

#define MAX_PDMS 8
#define MAX_PORTS 8
#define BASE_SERIAL 30001
#define INT_FLASH 0x2000
#define CPS_PER_USVH 100.0   /* counts/s of all four channels at 1 µSv/h */

typedef struct {
	uint32_t serial;
	double rate;             /* µSv/h */
	int debug, connected, slot;
	uint32_t counts[4];
	double dose;             /* µSv */
	double start;            /* monotonic time the dosimeter's 32 kHz clock started */
	uint8_t flash[FLASH_SIZE], intflash[INT_FLASH];
} remote_t;

static remote_t pdms[MAX_PDMS];
static int npdms, radio_on = 1, timer_running;
static uint8_t channel = 3;
static port_t *ports[MAX_PORTS];
static unsigned seed = 1;
static double last_tick;

static double now_mono(void)
{
	struct timespec t;
	clock_gettime(CLOCK_MONOTONIC, &t);
	return t.tv_sec + t.tv_nsec / 1e9;
}

static double uniform(void) { return rand_r(&seed) / (RAND_MAX + 1.0); }

/* A new dosimeter's flash: blank, layout version 1.3, its name where the device list reads it
 * (UserSettings, 0x1FF00 - 0x18000) and its alarm settings (AlarmSettings, 129792). */
static void remote_format(remote_t *r)
{
	static const float alarm[9] = { 20, 500, 100, 2.5f, 20, 100, 1000, 10, 50 };
	memset(r->flash, 0xFF, FLASH_SIZE);
	memset(r->intflash, 0xFF, INT_FLASH);
	put16(r->flash, 1); put16(r->flash + 2, 3);
	memset(r->flash + 0x7F00, 0, 32);
	snprintf((char *)r->flash + 0x7F00, 32, "Dosimeter %u", r->serial);
	r->flash[129792] = 0x01 | 0x04 | 0x08 | 0x10;   /* audio rate and trip, LED rate and monthly */
	r->flash[129793] = 1;                            /* audio on */
	memcpy(r->flash + 129794, alarm, sizeof alarm);
	r->intflash[4140] = 1;                           /* LED on */
	r->intflash[4123] = 0;                           /* antenna: EU */
}

static void radio_init(void)
{
	const char *list = setting("FTSTUB_RADIO_PDMS", "20001:1,20002:25,20003:40:d");
	while (*list && npdms < MAX_PDMS) {
		remote_t *r = &pdms[npdms++];
		char *end;
		r->serial = strtoul(list, &end, 0);
		r->rate = *end == ':' ? strtod(end + 1, &end) : 0;
		r->debug = strncmp(end, ":d", 2) == 0;
		r->start = now_mono() - 3600.0 * npdms;
		remote_format(r);
		list = strchr(end, ',') ? strchr(end, ',') + 1 : "";
	}
}

static int in_range(const remote_t *r)
{
	const char *path = getenv("FTSTUB_RADIO_AWAY");
	FILE *f = path && *path ? fopen(path, "r") : NULL;
	unsigned long s;
	int away = 0;
	while (f && fscanf(f, "%lu", &s) == 1) away |= s == r->serial;
	if (f) fclose(f);
	return radio_on && !away;
}

/* One radio frame to the PC: local when address is 0, else remote from that dosimeter. */
static void radio_send(port_t *p, uint32_t address, uint8_t main, uint8_t sub, const void *data, int n)
{
	uint8_t buf[2 + 255 + 1], *f = buf + 2;
	int len = 0, sum;
	f[len++] = address ? 0x0A : 0x07;
	if (address) { put32(f + len, address); len += 4; }
	f[len++] = main;
	f[len++] = sub;
	memcpy(f + len, data, n);
	len += n;
	buf[0] = 0x02; buf[1] = len;
	sum = len;
	for (int i = 0; i < len; i++) sum += f[i];
	f[len] = sum;
	rx_push(p, buf, len + 3);
}

static void radio_status(port_t *p, uint32_t address, uint8_t main, uint8_t sub, uint8_t status)
{
	radio_send(p, address, main, sub | 0x80, &status, 1);
}

static int32_t seconds2000(void) { return (int32_t)(time(NULL) - EPOCH2000); }

/* Requests to the base station itself (local frames). */
static void base_request(port_t *p, uint8_t main, uint8_t sub, const uint8_t *data, int n)
{
	int get = sub & 0x40, code = sub & 0x3F, k = 0;
	uint8_t out[252];
	sub |= 0x80;
	if (main == 0x41 && code == 0x21 && get) {               /* serial number */
		put32(out, BASE_SERIAL);
		radio_send(p, 0, main, sub, out, 4);
	} else if (main == 0x40 && get && (code == 0x21 || code == 0x22)) { /* firmware, boot version */
		radio_send(p, 0, main, sub, code == 0x21 ? "RBS 2.04" : "BOOT 1.01", code == 0x21 ? 9 : 10);
	} else if (main == 0x40 && get && (code == 0x23 || code == 0x24)) { /* processor, product type */
		put16(out, code == 0x23 ? 1611 : 0xFFFF);
		radio_send(p, 0, main, sub, out, 2);
	} else if (main == 0x48 && code == 0x21 && get) {        /* firmware date: 2011-03-15 */
		put32(out, 353462400);
		radio_send(p, 0, main, sub, out, 4);
	} else if (main == 0x50 && code == 0x21 && get) {        /* radio channel */
		radio_send(p, 0, main, sub, &channel, 1);
	} else if (main == 0x50 && !get && (code == 0x21 || code == 0x24 || code == 0x25)) {
		if (code == 0x21 && n > 0) channel = data[0];
		if (code != 0x21) radio_on = code == 0x24;
		radio_status(p, 0, main, sub, 1);
	} else if (main == 0x21 && code == 0x20 && get) {        /* version 2.4 */
		out[0] = 2; out[1] = 4;
		radio_send(p, 0, main, sub, out, 2);
	} else if (main == 0x21 && code == 0x27 && get) {        /* connected dosimeters */
		for (int i = 0; i < npdms; i++)
			if (pdms[i].connected) put32(out + 4 * k++, pdms[i].serial);
		radio_send(p, 0, main, sub, out, 4 * k);
	} else if (main == 0x21 && code == 0x21 && get && n > 0) { /* connection slot */
		remote_t *r = NULL;
		for (int i = 0; i < npdms; i++)
			if (pdms[i].connected && pdms[i].slot == data[0]) r = &pdms[i];
		memset(out, 0, 8);
		out[0] = data[0];
		if (r) { out[1] = 2; out[2] = -50; put32(out + 4, r->serial); }
		radio_send(p, 0, main, sub, out, 8);
	} else if (!get) {
		radio_status(p, 0, main, sub, 1);
	}
}

/* Requests the base station relays to a connected dosimeter (remote frames). */
static void remote_request(port_t *p, remote_t *r, uint8_t main, uint8_t sub, const uint8_t *data, int n)
{
	int get = sub & 0x40, code = sub & 0x3F;
	uint8_t out[252];
	sub |= 0x80;
	if (main == 0x41 && code == 0x21 && get) {               /* serial number */
		put32(out, r->serial);
		radio_send(p, r->serial, main, sub, out, 4);
	} else if (main == 0x40 && code == 0x21 && get) {        /* firmware version */
		radio_send(p, r->serial, main, sub, r->debug ? "PDM 3.20 debug" : "PDM 3.12", r->debug ? 15 : 9);
	} else if (main == 0x4B && code == 0x21 && get) {        /* current time, PLT time */
		put32(out, seconds2000()); put32(out + 4, 0);
		radio_send(p, r->serial, main, sub, out, 8);
	} else if (main == 0x43 && get && (code == 0x21 || code == 0x22) && n >= 6) { /* flash read */
		uint32_t addr = get32(data), len = get16(data + 4), chunk = code == 0x21 ? 42 : 240;
		if (addr >= FLASH_SIZE) return;
		if (addr + len > FLASH_SIZE) len = FLASH_SIZE - addr;
		do {
			uint32_t k = len < chunk ? len : chunk;
			put32(out, addr); put16(out + 4, k);
			memcpy(out + 6, r->flash + addr, k);
			radio_send(p, r->serial, main, sub, out, 6 + k);
			addr += k; len -= k;
		} while (len > 0 && code == 0x22);
	} else if (main == 0x43 && !get && code == 0x21 && n >= 6) { /* flash write */
		uint32_t addr = get32(data), len = get16(data + 4);
		int ok = addr + len <= FLASH_SIZE && 6 + (int)len <= n;
		if (ok) memcpy(r->flash + addr, data + 6, len);
		radio_status(p, r->serial, main, sub, ok);
	} else if (main == 0x42 && code == 0x21 && get && n >= 4) { /* internal flash read */
		uint32_t addr = get16(data), len = get16(data + 2);
		if (addr + len > INT_FLASH || len > 42) return;
		put16(out, addr); put16(out + 2, len);
		memcpy(out + 4, r->intflash + addr, len);
		radio_send(p, r->serial, main, sub, out, 4 + len);
	} else if (!get) {
		radio_status(p, r->serial, main, sub, 1);
	}
}

/* Takes whole radio frames off the PC's byte stream; the PC's 06 acknowledges are skipped. */
void radio_parse(port_t *p)
{
	int i = 0;
	while (i < p->in_count) {
		uint8_t *b = p->in + i;
		int left = p->in_count - i, len = left > 1 ? b[1] : 0, sum = len;
		if (b[0] != 0x02) { i++; continue; }
		if (left < 2 || left < len + 3) break;
		for (int k = 0; k < len; k++) sum += b[2 + k];
		if (len < 3 || b[2 + len] != (uint8_t)sum) { i++; continue; }
		static const uint8_t ack = 0x06;
		rx_push(p, &ack, 1);
		uint8_t *f = b + 2;
		pthread_mutex_lock(&device_lock);
		if ((f[0] & 0x0F) == 0x07) {
			base_request(p, f[1], f[2], f + 3, len - 3);
		} else if ((f[0] & 0x0F) == 0x0A && len >= 7) {
			for (int k = 0; k < npdms; k++)
				if (pdms[k].connected && pdms[k].serial == get32(f + 1))
					remote_request(p, &pdms[k], f[5], f[6], f + 7, len - 7);
		}
		pthread_mutex_unlock(&device_lock);
		i += len + 3;
	}
	memmove(p->in, p->in + i, p->in_count - i);
	p->in_count -= i;
}

static void send_all(uint32_t address, uint8_t main, uint8_t sub, const void *data, int n)
{
	for (int i = 0; i < MAX_PORTS; i++)
		if (ports[i]) radio_send(ports[i], address, main, sub, data, n);
}

/* UCF packing of the Hp10 rate: 4-bit shift, 12-bit mantissa with an implied 0x1000. */
static uint16_t ucf(double v)
{
	uint32_t x = (uint32_t)v + 0x1000, e = 0;
	while (x >= 0x2000 && e < 15) { x >>= 1; e++; }
	return (uint16_t)(e << 12 | (x - 0x1000));
}

/* One second of a connected dosimeter: counts from its dose rate, then its count report. */
static void remote_tick(remote_t *r, double dt)
{
	static const double share[4] = { 0.4, 0.3, 0.2, 0.1 };
	uint8_t out[48];
	uint32_t sum = 0, delta = 0;
	double t = now_mono() - r->start;
	int8_t rssi = -50 - 6 * (int)(r - pdms) - (int)(uniform() * 3);
	for (int c = 0; c < 4; c++) {
		uint32_t n = (uint32_t)(r->rate * CPS_PER_USVH * share[c] * dt * (0.9 + 0.2 * uniform()) + uniform());
		r->counts[c] += n; delta += n; sum += r->counts[c];
	}
	r->dose += r->rate * dt / 3600;
	if (!r->debug) {                                         /* CountsInfo, DbgCounts/ValueA */
		put32(out, (uint32_t)(t * 32768)); put32(out + 4, (uint32_t)time(NULL));
		for (int c = 0; c < 4; c++) put32(out + 8 + 4 * c, r->counts[c]);
		put32(out + 24, sum); put32(out + 28, (uint32_t)(delta / dt + 0.5));
		out[32] = 5; out[33] = rssi; out[34] = rssi - 3;
		put16(out + 35, 727); put16(out + 37, 1024); put16(out + 39, 559); /* 21.8 °C, 3.0 V, 9.0 V */
		out[41] = 0x10;                                      /* the rate is valid: alert level advances */
		send_all(r->serial, 0x30, 0x21, out, 42);
	} else {                                                 /* DebugCountsData, DbgCounts/ValueB */
		out[0] = rssi; out[1] = rssi - 3; out[2] = 5; out[3] = 0x10;
		put32(out + 4, seconds2000()); put32(out + 8, (uint32_t)(t * 32768) & 0x7FFF);
		for (int c = 0; c < 4; c++) put32(out + 12 + 4 * c, r->counts[c]);
		put16(out + 28, 727); put16(out + 30, 819); put16(out + 32, 559); put16(out + 34, 256);
		put32(out + 36, (uint32_t)(r->dose / 0.0256));
		put32(out + 40, (uint32_t)(r->rate / 0.36 + 0.5));   /* 0.1 nSv/s */
		put16(out + 44, ucf(r->rate / 0.36));
		send_all(r->serial, 0x30, 0x22, out, 46);
	}
}

/* Connects dosimeters in range, disconnects the others, and sends the count reports. */
static void *radio_timer(void *arg)
{
	for (;;) {
		sleep(1);
		pthread_mutex_lock(&device_lock);
		int open = 0;
		for (int i = 0; i < MAX_PORTS; i++) {
			if (!ports[i]) continue;
			pthread_mutex_lock(&ports[i]->txlock);
			int alive = ports[i]->open;
			pthread_mutex_unlock(&ports[i]->txlock);
			if (alive) open++;
			else ports[i] = NULL;               /* closed ports stay allocated (see FT_Close) */
		}
		double now = now_mono(), dt = now - last_tick;
		last_tick = now;
		if (!open) {                         /* the base station resets when no program holds it */
			for (int i = 0; i < npdms; i++) pdms[i].connected = 0;
			timer_running = 0;
			pthread_mutex_unlock(&device_lock);
			return NULL;
		}
		for (int i = 0; i < npdms; i++) {
			remote_t *r = &pdms[i];
			uint8_t out[40] = { 0 };
			if (r->connected && !in_range(r)) {               /* disconnect event */
				r->connected = 0;
				out[0] = r->slot; put32(out + 4, r->serial);
				send_all(r->serial, 0x21, 0x25, out, 12);
			} else if (!r->connected && in_range(r)) {        /* connect event */
				r->connected = 1;
				r->slot = i;
				out[0] = i; out[1] = 2; out[2] = -50; out[3] = -53;
				put32(out + 4, seconds2000()); out[8] = 0x53;  /* online, base station */
				snprintf((char *)out + 9, 31, "Dosimeter %u", r->serial);
				send_all(r->serial, 0x21, 0x24, out, 40);
			} else if (r->connected) {
				remote_tick(r, dt);
			}
		}
		pthread_mutex_unlock(&device_lock);
	}
}

/* A program opened the adapter: its port gets the events from now on. */
void radio_open(port_t *p)
{
	static pthread_once_t once = PTHREAD_ONCE_INIT;
	pthread_once(&once, radio_init);
	pthread_mutex_lock(&device_lock);
	for (int i = 0; i < MAX_PORTS; i++)
		if (!ports[i]) { ports[i] = p; break; }
	if (!timer_running) {
		pthread_t t;
		timer_running = 1;
		last_tick = now_mono();
		pthread_create(&t, NULL, radio_timer, NULL);
		pthread_detach(t);
	}
	pthread_mutex_unlock(&device_lock);
}
