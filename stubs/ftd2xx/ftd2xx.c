/*
 * Stand-in for the FTDI D2XX driver (libftd2xx.so, loaded by Mono for DllImport "ftd2xx.dll")
 * and for the device behind the adapter: a cradle holding a dosimeter.
 * It also exports kernel32's CreateEvent, WaitForSingleObject and CloseHandle, which
 * FtdiPort's receive thread needs (Mono maps kernel32 to symbols already loaded).
 *
 * Settings (environment variables, read when the library is loaded):
 *   FTSTUB_SERIAL        serial number of the adapter (default FTSTUB01)
 *   FTSTUB_UNPLUGGED     flag file: while it exists the adapter is unplugged
 *   FTSTUB_PDM_SERIAL    serial number of the dosimeter (default 12345)
 *   FTSTUB_PDM_FLASH     file that holds the dosimeter's 128 KiB external flash (0xFF when new)
 *   FTSTUB_PDM_UNDOCKED  flag file: while it exists the cradle is empty (no dosimeter answers)
 *   FTSTUB_PDM_DOSE_RATE dose rate (uSv/h) of the dose log a new flash gets (default 0.256)
 *   FTSTUB_PDM_INCONSISTENT  when set, a new flash gets a second log holding more dose than its hour
 *   FTSTUB_RADIO_*       a second adapter, a radio base station (see radio.c)
 *
 * The dosimeter's model is in dosimeter.c; stub.h holds what the parts share.
 *
 * Cradle framing (PC -> device): 5A A5 L ~L frame crcLo crcHi, crc = 16-bit sum of the frame;
 * the PC's 06 acknowledge bytes are skipped. Replies: A5 5A L ~L frame crc, with bit 7 of the
 * sub command set, sent from a device thread a moment after the write.
 */
#include "stub.h"

#define FT_OK 0
#define FT_INVALID_HANDLE 1
#define FT_DEVICE_NOT_FOUND 2
#define FT_IO_ERROR 4
#define EV_RXCHAR 1

/* ---------------------------------------------------------------- kernel32 events */

typedef struct {
	pthread_mutex_t lock;
	pthread_cond_t cond;
	int signalled;
} event_t;

void *CreateEvent(void *sa, int manualReset, int initialState, const void *name)
{
	event_t *ev = calloc(1, sizeof(event_t));
	pthread_mutex_init(&ev->lock, NULL);
	pthread_cond_init(&ev->cond, NULL);
	ev->signalled = initialState;
	return ev;
}

static void set_event(event_t *ev)
{
	pthread_mutex_lock(&ev->lock);
	ev->signalled = 1;
	pthread_cond_broadcast(&ev->cond);
	pthread_mutex_unlock(&ev->lock);
}

uint32_t WaitForSingleObject(void *handle, uint32_t ms)
{
	event_t *ev = handle;
	struct timespec until;
	int rc = 0;
	clock_gettime(CLOCK_REALTIME, &until);
	until.tv_sec += ms / 1000;
	until.tv_nsec += (long)(ms % 1000) * 1000000L;
	if (until.tv_nsec >= 1000000000L) { until.tv_sec++; until.tv_nsec -= 1000000000L; }
	pthread_mutex_lock(&ev->lock);
	while (!ev->signalled && rc == 0)
		rc = pthread_cond_timedwait(&ev->cond, &ev->lock, &until);
	int got = ev->signalled;
	ev->signalled = 0; /* auto-reset */
	pthread_mutex_unlock(&ev->lock);
	return got ? 0 : 0x102;
}

int CloseHandle(void *handle)
{
	return 1;
}

/* ---------------------------------------------------------------- settings */

const char *setting(const char *name, const char *fallback)
{
	const char *v = getenv(name);
	return v && *v ? v : fallback;
}

int flag_set(const char *name)
{
	const char *path = getenv(name);
	return path && *path && access(path, F_OK) == 0;
}


static pthread_once_t pdm_once = PTHREAD_ONCE_INIT;

/* ---------------------------------------------------------------- ports */

pthread_mutex_t device_lock = PTHREAD_MUTEX_INITIALIZER;

void rx_push(port_t *p, const uint8_t *data, int n)
{
	pthread_mutex_lock(&p->lock);
	for (int i = 0; i < n && p->rx_count < QSIZE; i++, p->rx_count++)
		p->rx[(p->rx_head + p->rx_count) % QSIZE] = data[i];
	event_t *ev = (p->mask & EV_RXCHAR) ? p->event : NULL;
	pthread_mutex_unlock(&p->lock);
	if (ev) set_event(ev);
}

/* Sends one local frame: main, sub (with the response bit) and data. */
void reply(port_t *p, uint8_t main, uint8_t sub, const uint8_t *data, int n)
{
	uint8_t buf[4 + 3 + 252 + 2];
	int len = 3 + n, crc = 0;
	buf[0] = 0xA5; buf[1] = 0x5A; buf[2] = len; buf[3] = ~len;
	buf[4] = 0x07; buf[5] = main; buf[6] = sub | 0x80;
	memcpy(buf + 7, data, n);
	for (int i = 0; i < len; i++) crc += buf[4 + i];
	put16(buf + 4 + len, crc);
	rx_push(p, buf, len + 6);
}

void reply_status(port_t *p, uint8_t main, uint8_t sub, uint8_t status)
{
	reply(p, main, sub, &status, 1);
}

/* Takes whole cradle frames off the PC's byte stream. */
static void cradle_parse(port_t *p)
{
	int i = 0;
	while (i < p->in_count) {
		uint8_t *b = p->in + i;
		int left = p->in_count - i;
		if (b[0] != 0x5A) { i++; continue; }         /* skips the 06 acknowledges too */
		if (left < 4) break;
		if (b[1] != 0xA5 || b[2] != (uint8_t)~b[3] || b[2] < 3) { i++; continue; }
		int len = b[2];
		if (left < len + 6) break;
		int crc = 0;
		for (int k = 0; k < len; k++) crc += b[4 + k];
		if ((int)get16(b + 4 + len) == (crc & 0xFFFF) && !flag_set("FTSTUB_PDM_UNDOCKED")) {
			pthread_mutex_lock(&device_lock);
			pdm_request(p, b[5], b[6], b + 7, len - 3);
			pthread_mutex_unlock(&device_lock);
		}
		i += len + 6;
	}
	memmove(p->in, p->in + i, p->in_count - i);
	p->in_count -= i;
}

/* The adapters this driver lists; each parses its own byte stream. */
typedef struct adapter {
	const char *serial_setting, *serial_default, *unplugged_setting, *description;
	void (*parse)(port_t *p);
	void (*open)(port_t *p);     /* called when a program opens the adapter, or NULL */
} adapter_t;

static const adapter_t adapters[] = {
	{ "FTSTUB_SERIAL", "FTSTUB01", "FTSTUB_UNPLUGGED", "Dosimeter cradle (stand-in)", cradle_parse },
	{ "FTSTUB_RADIO_SERIAL", NULL, "FTSTUB_RADIO_UNPLUGGED", "Radio base station (stand-in)", radio_parse, radio_open },
};
#define ADAPTERS (int)(sizeof(adapters) / sizeof(adapters[0]))

static const char *adapter_serial(const adapter_t *a) { return setting(a->serial_setting, a->serial_default); }
static int adapter_present(const adapter_t *a) { return adapter_serial(a) && !flag_set(a->unplugged_setting); }

/* The adapters plugged in now, in list order. */
static int present_adapters(const adapter_t **list)
{
	int n = 0;
	for (int i = 0; i < ADAPTERS; i++)
		if (adapter_present(&adapters[i])) list[n++] = &adapters[i];
	return n;
}

static void *device_thread(void *arg)
{
	port_t *p = arg;
	pthread_mutex_lock(&p->txlock);
	while (p->open) {
		if (p->tx_count == 0) {
			pthread_cond_wait(&p->wake, &p->txlock);
			continue;
		}
		pthread_mutex_unlock(&p->txlock);
		usleep(2000); /* the device answers a moment after the write */
		pthread_mutex_lock(&p->txlock);
		int n = p->tx_count < QSIZE - p->in_count ? p->tx_count : QSIZE - p->in_count;
		memcpy(p->in + p->in_count, p->tx, n);
		p->in_count += n;
		memmove(p->tx, p->tx + n, p->tx_count - n);
		p->tx_count -= n;
		pthread_mutex_unlock(&p->txlock);
		p->adapter->parse(p);
		if (p->in_count == QSIZE) p->in_count = 0; /* garbage only */
		pthread_mutex_lock(&p->txlock);
	}
	pthread_mutex_unlock(&p->txlock);
	return NULL;
}

/* ---------------------------------------------------------------- D2XX exports */

typedef struct {
	uint32_t Flags, Type, ID, LocId;
	char SerialNumber[16];
	char Description[64];
	void *ftHandle;
} node_t;

uint32_t FT_CreateDeviceInfoList(uint32_t *num)
{
	const adapter_t *list[ADAPTERS];
	*num = present_adapters(list);
	return FT_OK;
}

uint32_t FT_GetDeviceInfoList(node_t *nodes, uint32_t *num)
{
	const adapter_t *list[ADAPTERS];
	uint32_t n = present_adapters(list);
	if (*num < n) n = *num;
	for (uint32_t i = 0; i < n; i++) {
		memset(&nodes[i], 0, sizeof(node_t));
		nodes[i].Type = 5;          /* FT232R */
		nodes[i].ID = 0x04036001;   /* VID 0403, PID 6001 */
		nodes[i].LocId = 0x11 + (list[i] - adapters);
		strncpy(nodes[i].SerialNumber, adapter_serial(list[i]), 15);
		strncpy(nodes[i].Description, list[i]->description, 63);
	}
	*num = n;
	return FT_OK;
}

/* D2XX.cs declares the two texts as ref string, so they arrive as pointers to a native copy of
 * the string passed in (Mono passes no copy: the text is then allocated and handed back). */
static void put_text(char **dest, const char *text)
{
	if (*dest) strncpy(*dest, text, strlen(*dest));
	else *dest = strdup(text);
}

uint32_t FT_GetDeviceInfoDetail(uint32_t index, uint32_t *flags, uint32_t *type, uint32_t *id,
	uint32_t *locId, char **serial, char **description, void **handle)
{
	node_t nodes[ADAPTERS];
	uint32_t n = ADAPTERS;
	FT_GetDeviceInfoList(nodes, &n);
	if (index >= n) return FT_DEVICE_NOT_FOUND;
	node_t node = nodes[index];
	*flags = node.Flags; *type = node.Type; *id = node.ID; *locId = node.LocId;
	put_text(serial, node.SerialNumber);
	put_text(description, node.Description);
	*handle = NULL;
	return FT_OK;
}

uint32_t FT_OpenEx(const char *arg, uint32_t flags, void **handle)
{
	const adapter_t *a = NULL;
	for (int i = 0; i < ADAPTERS; i++)
		if (adapter_present(&adapters[i]) && strcmp(arg, adapter_serial(&adapters[i])) == 0) a = &adapters[i];
	if (!a) return FT_DEVICE_NOT_FOUND;
	pthread_once(&pdm_once, pdm_init);
	port_t *p = calloc(1, sizeof(port_t));
	pthread_mutex_init(&p->lock, NULL);
	pthread_mutex_init(&p->txlock, NULL);
	pthread_cond_init(&p->wake, NULL);
	p->open = 1;
	p->adapter = a;
	pthread_create(&p->thread, NULL, device_thread, p);
	if (a->open) a->open(p);
	*handle = p;
	return FT_OK;
}

uint32_t FT_Close(port_t *p)
{
	if (!p) return FT_INVALID_HANDLE;
	pthread_mutex_lock(&p->txlock);
	p->open = 0;
	pthread_cond_signal(&p->wake);
	pthread_mutex_unlock(&p->txlock);
	pthread_join(p->thread, NULL);
	return FT_OK; /* the port stays allocated: the receive thread may still disarm its event */
}

uint32_t FT_Write(port_t *p, const uint8_t *buf, uint32_t n, uint32_t *written)
{
	if (!adapter_present(p->adapter)) return FT_IO_ERROR;
	pthread_mutex_lock(&p->txlock);
	if (n > (uint32_t)(QSIZE - p->tx_count)) n = QSIZE - p->tx_count;
	memcpy(p->tx + p->tx_count, buf, n);
	p->tx_count += n;
	pthread_cond_signal(&p->wake);
	pthread_mutex_unlock(&p->txlock);
	*written = n;
	return FT_OK;
}

uint32_t FT_Read(port_t *p, uint8_t *buf, uint32_t n, uint32_t *got)
{
	pthread_mutex_lock(&p->lock);
	uint32_t k = 0;
	for (; k < n && p->rx_count > 0; k++, p->rx_count--) {
		buf[k] = p->rx[p->rx_head];
		p->rx_head = (p->rx_head + 1) % QSIZE;
	}
	pthread_mutex_unlock(&p->lock);
	*got = k;
	return FT_OK;
}

uint32_t FT_GetQueueStatus(port_t *p, uint32_t *rx)
{
	if (!adapter_present(p->adapter)) return FT_IO_ERROR;
	pthread_mutex_lock(&p->lock);
	*rx = p->rx_count;
	pthread_mutex_unlock(&p->lock);
	return FT_OK;
}

uint32_t FT_GetStatus(port_t *p, uint32_t *rx, uint32_t *tx, uint32_t *events)
{
	*tx = 0;
	*events = 0;
	return FT_GetQueueStatus(p, rx);
}

uint32_t FT_SetEventNotification(port_t *p, uint32_t mask, void *ev)
{
	pthread_mutex_lock(&p->lock);
	p->mask = mask;
	p->event = ev;
	pthread_mutex_unlock(&p->lock);
	return FT_OK;
}

uint32_t FT_SetBaudRate(port_t *p, uint32_t baud) { return FT_OK; }
uint32_t FT_SetDataCharacteristics(port_t *p, uint8_t bits, uint8_t stop, uint8_t parity) { return FT_OK; }
uint32_t FT_SetFlowControl(port_t *p, uint16_t flow, uint8_t xon, uint8_t xoff) { return FT_OK; }
uint32_t FT_SetRts(port_t *p) { return FT_OK; }
uint32_t FT_ClrRts(port_t *p) { return FT_OK; }
uint32_t FT_SetDtr(port_t *p) { return FT_OK; }
uint32_t FT_ClrDtr(port_t *p) { return FT_OK; }
