/* Stand-in FTDI driver (see ftd2xx.c): what its parts share. */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define FLASH_SIZE 0x20000
#define EPOCH2000 946684800L
#define QSIZE 65536

typedef struct port {
	pthread_mutex_t lock;        /* guards rx, event, mask */
	uint8_t rx[QSIZE];           /* device -> PC */
	int rx_head, rx_count;
	void *event;
	uint32_t mask;
	pthread_mutex_t txlock;      /* guards tx, open */
	pthread_cond_t wake;
	uint8_t tx[QSIZE];           /* PC -> device, not parsed yet */
	int tx_count;
	int open;
	uint8_t in[QSIZE];           /* the device thread's own parse buffer */
	int in_count;
	pthread_t thread;
	const struct adapter *adapter;
} port_t;

/* Settings: environment variables, and flag files that exist or not. */
const char *setting(const char *name, const char *fallback);
int flag_set(const char *name);

/* Byte stream from the device to the PC. */
void rx_push(port_t *p, const uint8_t *data, int n);
/* One cradle frame (local, response bit set in sub) to the PC. */
void reply(port_t *p, uint8_t main, uint8_t sub, const uint8_t *data, int n);
void reply_status(port_t *p, uint8_t main, uint8_t sub, uint8_t status);

/* Device models run under this lock. */
extern pthread_mutex_t device_lock;

/* The dosimeter (dosimeter.c). */
void pdm_init(void);
void pdm_request(port_t *p, uint8_t main, uint8_t sub, const uint8_t *data, int n);

/* The radio base station (radio.c). */
void radio_parse(port_t *p);
void radio_open(port_t *p);

static inline void put16(uint8_t *p, uint32_t v) { p[0] = v; p[1] = v >> 8; }
static inline void put32(uint8_t *p, uint32_t v) { put16(p, v); put16(p + 2, v >> 16); }
static inline uint32_t get16(const uint8_t *p) { return p[0] | p[1] << 8; }
static inline uint32_t get32(const uint8_t *p) { return get16(p) | get16(p + 2) << 16; }
