/*
 * Stand-in for the pad maker's native HID helper library (libobvodex_zenronor) and for the USB
 * signature pad behind it. Neither can be had here, so this small library answers as one pad
 * would. It follows the wire layout written down at the top of ZenroNor/src/Device.cs.
 *
 * The pad is described by a plain text pad file whose path the environment variable ZENRONOR_PAD
 * names. No variable or no file: no pad attached. The pad counts as attached while the file exists.
 * Each line is "keyword values"; '#' starts a comment.
 *   identity and nature: vendor N, product N, model TEXT, uuid TEXT, kernel A.B.C, firmware A.B.C,
 *     display WIDTH HEIGHT COLOURDEPTH, cell WIDTH HEIGHT, range XMIN XMAX YMIN YMAX,
 *     cardreader BITS, regions N, screens N, output REPORTBITS MODE COMPRESSION PACKETS,
 *     peripheral MAGCARDOUTPUT
 *   the script, replayed in order as the host reads input reports:
 *     down X Y | up | press REGION (ButtonDown, ButtonUp, ButtonPress at the region's centre; nothing
 *     when the region was set invisible or not decoding, or is not on the active screen) |
 *     card FORMAT STATUS1 STATUS2 STATUS3 TRACK1|TRACK2|TRACK3 | adcscan PENDOWN SOURCE XMIN XMAX YMIN YMAX |
 *     adcchannel CHANNEL S1 S2 S3 S4 | debug PENDOWN SOURCE OFFSET XMAX XMIN YMAX YMIN XERR YERR XMAP YMAP REGION |
 *     pause MILLISECONDS
 * Every set feature report is stored and the matching get returns it; regions are kept per region
 * number and screens per screen number. Nothing is rendered.
 */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define MAX_HANDLES 256
#define MAX_STEPS 4096
#define REPORT 1024

typedef struct { char kind[32]; char text[400]; } step;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static char loaded[1024];
static int vendor, product, kernel[3], firmware[3], width, height, depth, cellw, cellh;
static int range[4], cardreader, nregions, nscreens, peripheral, outmode, compression, packets;
static long long outreport;
static char model[128], uuid[128];
static step *steps;
static int nsteps, pos;
static struct timespec ready;
static unsigned char *regions[256], *screens[256];
static int region_len[256], screen_len[256];
static unsigned char features[32][REPORT];
static int feature_len[32];
static int region_index, firmware_pages;
static char open_flags[MAX_HANDLES];
static int next_handle;

static const char *pad_path(void) {
	const char *p = getenv("ZENRONOR_PAD");
	return p != NULL && access(p, R_OK) == 0 ? p : NULL;
}

static int bcd(int v) { return ((v / 10) << 4) | (v % 10); }

static void put16(unsigned char *b, int v) { b[0] = v & 0xFF; b[1] = (v >> 8) & 0xFF; }
static void put32(unsigned char *b, long long v) { for (int i = 0; i < 4; i++) b[i] = (v >> (8 * i)) & 0xFF; }
static int get16(const unsigned char *b) { return b[0] | (b[1] << 8); }

static void forget_layout(void) {
	for (int i = 0; i < 256; i++) {
		free(regions[i]); regions[i] = NULL; region_len[i] = 0;
		free(screens[i]); screens[i] = NULL; screen_len[i] = 0;
	}
}

/* Reads the pad file into the pad's state; the script starts from its first step. */
static void load(const char *path) {
	FILE *f = fopen(path, "r");
	char line[512];
	forget_layout();
	memset(features, 0, sizeof features);
	memset(feature_len, 0, sizeof feature_len);
	vendor = product = depth = cardreader = peripheral = outmode = compression = packets = 0;
	width = 240; height = 64; cellw = 8; cellh = 16; nregions = 32; nscreens = 16; outreport = 0;
	range[0] = 0; range[1] = 65535; range[2] = 0; range[3] = 65535;
	memset(kernel, 0, sizeof kernel); memset(firmware, 0, sizeof firmware);
	strcpy(model, "Pad"); strcpy(uuid, "0");
	free(steps);
	steps = calloc(MAX_STEPS, sizeof(step));
	nsteps = pos = 0;
	region_index = firmware_pages = 0;
	clock_gettime(CLOCK_MONOTONIC, &ready);
	snprintf(loaded, sizeof loaded, "%s", path);
	if (f == NULL) return;
	while (fgets(line, sizeof line, f) != NULL) {
		char key[32], rest[480] = "";
		char *hash = strchr(line, '#');
		if (hash != NULL && strncmp(line, "card", 4) != 0) *hash = 0;
		line[strcspn(line, "\r\n")] = 0;
		if (sscanf(line, "%31s %479[^\n]", key, rest) < 1) continue;
		if (!strcmp(key, "vendor")) vendor = (int)strtol(rest, NULL, 0);
		else if (!strcmp(key, "product")) product = (int)strtol(rest, NULL, 0);
		else if (!strcmp(key, "model")) snprintf(model, sizeof model, "%s", rest);
		else if (!strcmp(key, "uuid")) snprintf(uuid, sizeof uuid, "%s", rest);
		else if (!strcmp(key, "kernel")) sscanf(rest, "%d.%d.%d", &kernel[0], &kernel[1], &kernel[2]);
		else if (!strcmp(key, "firmware")) sscanf(rest, "%d.%d.%d", &firmware[0], &firmware[1], &firmware[2]);
		else if (!strcmp(key, "display")) sscanf(rest, "%d %d %d", &width, &height, &depth);
		else if (!strcmp(key, "cell")) sscanf(rest, "%d %d", &cellw, &cellh);
		else if (!strcmp(key, "range")) sscanf(rest, "%d %d %d %d", &range[0], &range[1], &range[2], &range[3]);
		else if (!strcmp(key, "cardreader")) cardreader = (int)strtol(rest, NULL, 0);
		else if (!strcmp(key, "regions")) nregions = atoi(rest);
		else if (!strcmp(key, "screens")) nscreens = atoi(rest);
		else if (!strcmp(key, "output")) {
			char bits[32] = "0";
			sscanf(rest, "%31s %d %d %d", bits, &outmode, &compression, &packets);
			outreport = strtoll(bits, NULL, 0);
		} else if (!strcmp(key, "peripheral")) peripheral = (int)strtol(rest, NULL, 0);
		else if (nsteps < MAX_STEPS - 3) {
			if (!strcmp(key, "press")) {
				/* One press is reported as ButtonDown, ButtonUp and ButtonPress. */
				for (int k = 0; k < 3; k++) {
					snprintf(steps[nsteps].kind, 32, "button%d", k == 0 ? 0 : k + 1);
					snprintf(steps[nsteps++].text, 400, "%s", rest);
				}
			} else {
				snprintf(steps[nsteps].kind, 32, "%s", key);
				snprintf(steps[nsteps++].text, 400, "%s", rest);
			}
		}
	}
	fclose(f);
	/* The configuration reports as the pad starts. */
	features[5][0] = 5; put32(features[5] + 1, outreport); put32(features[5] + 5, outreport >> 32);
	features[5][9] = outmode; features[5][10] = compression; put16(features[5] + 11, packets);
	feature_len[5] = 15;
	features[6][0] = 6; put32(features[6] + 1, peripheral); feature_len[6] = 7;
	features[4][0] = 4; features[4][2] = 100; feature_len[4] = 3;
}

/* Reloads the pad when another pad file is named; returns the pad file, or NULL with no pad. */
static const char *current(void) {
	const char *p = pad_path();
	if (p != NULL && strcmp(p, loaded) != 0) load(p);
	return p;
}

int zn_count(void) {
	pthread_mutex_lock(&lock);
	int n = current() != NULL ? 1 : 0;
	pthread_mutex_unlock(&lock);
	return n;
}

int zn_info(int index, int *vendor_id, int *product_id, char *model_out, int model_len,
		char *serial, int serial_len, char *path, int path_len) {
	pthread_mutex_lock(&lock);
	const char *p = current();
	int ok = p != NULL && index == 0;
	if (ok) {
		*vendor_id = vendor;
		*product_id = product;
		snprintf(model_out, model_len, "%s", model);
		snprintf(serial, serial_len, "%s", uuid);
		snprintf(path, path_len, "%s", p);
	}
	pthread_mutex_unlock(&lock);
	return ok ? 0 : -1;
}

int zn_open(const char *path) {
	pthread_mutex_lock(&lock);
	const char *p = current();
	int h = -1;
	if (p != NULL && strcmp(p, path) == 0) {
		h = next_handle;
		next_handle = (next_handle + 1) % MAX_HANDLES;
		open_flags[h] = 1;
	}
	pthread_mutex_unlock(&lock);
	return h;
}

void zn_close(int handle) {
	if (handle >= 0 && handle < MAX_HANDLES) open_flags[handle] = 0;
}

static int usable(int handle) {
	return handle >= 0 && handle < MAX_HANDLES && open_flags[handle] && current() != NULL;
}

static int copy_out(unsigned char *buf, int len, const unsigned char *src, int n) {
	if (n > len) n = len;
	memcpy(buf, src, n);
	return n;
}

/* A record for a region slot never set: a null region carrying its number. */
static int null_region(unsigned char *b, int number) {
	memset(b, 0, 24);
	b[0] = 0x10; b[1] = 0; b[2] = (unsigned char)number; b[3] = 0x0F;
	return 24;
}

int zn_get_feature(int handle, unsigned char *buf, int len) {
	unsigned char r[REPORT];
	int n = -1;
	memset(r, 0, sizeof r);
	pthread_mutex_lock(&lock);
	if (!usable(handle) || len < 1) goto done;
	r[0] = buf[0];
	switch (buf[0]) {
	case 0x01:
		r[1] = bcd(kernel[0]); r[2] = bcd(kernel[1]); r[3] = bcd(kernel[2]);
		r[4] = bcd(firmware[0]); r[5] = bcd(firmware[1]); r[6] = bcd(firmware[2]); r[7] = 0;
		n = 8;
		break;
	case 0x02: {
		/* Capabilities' constructor order. */
		int v[30] = { 0x0F, 0, depth ? 2 : 0, 100, 0, depth, width, height, width, height,
			range[0], range[1], range[2], range[3], range[0], range[1], range[2], range[3],
			0, 0, cardreader, 0, 0, firmware[0] >= 4, 0, 0, 0, 0, 0, 0 };
		for (int i = 0; i < 30; i++) put32(r + 1 + 4 * i, v[i]);
		n = 121;
		break;
	}
	case 0x03: {
		/* ScreenRegionInfo's constructor order. */
		int v[8] = { nscreens, nregions, nregions, 0, 16, 64, cellh, cellw };
		for (int i = 0; i < 8; i++) put32(r + 1 + 4 * i, v[i]);
		n = 33;
		break;
	}
	case 0x10:
		n = regions[region_index] != NULL
			? (memcpy(r, regions[region_index], region_len[region_index]), region_len[region_index])
			: null_region(r, region_index);
		break;
	case 0x14:
		if (len > 1 && screens[buf[1]] != NULL) {
			n = screen_len[buf[1]];
			memcpy(r, screens[buf[1]], n);
		}
		break;
	default:
		if (buf[0] < 32 && feature_len[buf[0]] > 0) {
			n = feature_len[buf[0]];
			memcpy(r, features[buf[0]], n);
		}
	}
	if (n > 0) n = copy_out(buf, len, r, n);
done:
	pthread_mutex_unlock(&lock);
	return n;
}

static void keep(unsigned char **slot, int *slot_len, const unsigned char *buf, int len) {
	free(*slot);
	*slot = malloc(len);
	memcpy(*slot, buf, len);
	*slot_len = len;
}

int zn_set_feature(int handle, const unsigned char *buf, int len) {
	int n = len;
	pthread_mutex_lock(&lock);
	if (!usable(handle) || len < 1) { n = -1; goto done; }
	switch (buf[0]) {
	case 0x10:
		if (len < 24) { n = -1; break; }
		keep(&regions[buf[2]], &region_len[buf[2]], buf, len);
		break;
	case 0x11:
		region_index = len > 1 ? buf[1] : 0;
		break;
	case 0x13:
		forget_layout();
		break;
	case 0x14:
		if (len < 2) { n = -1; break; }
		keep(&screens[buf[1]], &screen_len[buf[1]], buf, len);
		break;
	case 0x19: {
		/* [0x19][address, 4 bytes][128 data bytes][checksum]: the sum of the address and data
		   bytes, one's complement. A page whose checksum does not match is refused. */
		unsigned char sum = 0;
		if (len != 134) { n = -1; break; }
		for (int i = 1; i < 133; i++) sum += buf[i];
		if ((unsigned char)(0xFF - sum) != buf[133]) { n = -1; break; }
		firmware_pages++;
		break;
	}
	default:
		if (buf[0] < 32 && len <= REPORT) {
			memcpy(features[buf[0]], buf, len);
			feature_len[buf[0]] = len;
		}
	}
done:
	pthread_mutex_unlock(&lock);
	return n;
}

/* Pages of firmware the pad has taken since its pad file was loaded. */
int zn_firmware_pages(void) {
	return firmware_pages;
}

static long long ms_until(struct timespec t) {
	struct timespec now;
	clock_gettime(CLOCK_MONOTONIC, &now);
	return (t.tv_sec - now.tv_sec) * 1000LL + (t.tv_nsec - now.tv_nsec) / 1000000LL;
}

/* A region can be pressed when no stored screen is active, or when the active one lists it. */
static int on_active_screen(int number) {
	const unsigned char *screen = feature_len[0x15] > 1 ? screens[features[0x15][1]] : NULL;
	if (screen == NULL) return 1;
	for (int i = 0; i < screen[11]; i++)
		if (screen[12 + i] == number) return 1;
	return 0;
}

/* Builds the input report for one script step; returns its length, 0 for a pause or for a press
   where the pad shows no button: a region set invisible or not decoding, or off the active screen. */
static int report_for(step *s, unsigned char *r) {
	int v[12] = { 0 };
	const char *t = s->text;
	if (!strcmp(s->kind, "down") || !strcmp(s->kind, "up")) {
		static int last_x, last_y;
		if (s->kind[0] == 'd') sscanf(t, "%d %d", &last_x, &last_y);
		r[0] = 0x21; r[1] = (s->kind[0] == 'd') | 2;
		put16(r + 2, last_x); put16(r + 4, last_y);
		return 6;
	}
	if (!strncmp(s->kind, "button", 6)) {
		int number = atoi(t) & 0xFF, x = 0, y = 0;
		if (regions[number] != NULL) {
			const unsigned char *g = regions[number];
			if ((g[3] & 6) != 6 || !on_active_screen(number)) return 0;
			x = (get16(g + 8) + get16(g + 10)) / 2;
			y = (get16(g + 12) + get16(g + 14)) / 2;
		}
		r[0] = 0x26; r[1] = s->kind[6] - '0';
		put16(r + 2, x); put16(r + 4, y); r[6] = number;
		return 7;
	}
	if (!strcmp(s->kind, "card")) {
		char tracks[3][400] = { "", "", "" };
		int skip = 0, n = 8;
		sscanf(t, "%d %d %d %d %n", &v[0], &v[1], &v[2], &v[3], &skip);
		const char *p = t + skip;
		for (int i = 0; i < 3 && p != NULL; i++) {
			const char *bar = strchr(p, '|');
			int l = bar != NULL ? (int)(bar - p) : (int)strlen(p);
			if (l > 250) l = 250;
			memcpy(tracks[i], p, l);
			tracks[i][l] = 0;
			p = bar != NULL ? bar + 1 : NULL;
		}
		r[0] = 0x23;
		for (int i = 0; i < 4; i++) r[1 + i] = v[i];
		for (int i = 0; i < 3; i++) {
			int l = (int)strlen(tracks[i]);
			r[5 + i] = l;
			memcpy(r + n, tracks[i], l);
			n += l;
		}
		return n;
	}
	if (!strcmp(s->kind, "adcscan")) {
		sscanf(t, "%d %d %d %d %d %d", &v[0], &v[1], &v[2], &v[3], &v[4], &v[5]);
		r[0] = 0x24; r[1] = (v[0] != 0) | ((v[1] != 0) << 1);
		for (int i = 0; i < 4; i++) put16(r + 2 + 2 * i, v[2 + i]);
		return 10;
	}
	if (!strcmp(s->kind, "adcchannel")) {
		sscanf(t, "%d %d %d %d %d", &v[0], &v[1], &v[2], &v[3], &v[4]);
		r[0] = 0x25; r[1] = v[0];
		for (int i = 0; i < 4; i++) put16(r + 2 + 2 * i, v[1 + i]);
		return 10;
	}
	if (!strcmp(s->kind, "debug")) {
		sscanf(t, "%d %d %d %d %d %d %d %d %d %d %d %d", &v[0], &v[1], &v[2], &v[3], &v[4], &v[5],
			&v[6], &v[7], &v[8], &v[9], &v[10], &v[11]);
		r[0] = 0x22; r[1] = (v[0] != 0) | ((v[1] != 0) << 1);
		for (int i = 0; i < 9; i++) put16(r + 2 + 2 * i, v[2 + i]);
		r[20] = v[11];
		return 21;
	}
	if (!strcmp(s->kind, "pause")) {
		long ms = atol(t);
		clock_gettime(CLOCK_MONOTONIC, &ready);
		ready.tv_sec += ms / 1000;
		ready.tv_nsec += (ms % 1000) * 1000000L;
		if (ready.tv_nsec >= 1000000000L) { ready.tv_sec++; ready.tv_nsec -= 1000000000L; }
	}
	return 0;
}

/* One input report, waiting up to timeout_ms: its length, 0 on timeout, -1 once closed or gone. */
int zn_read(int handle, unsigned char *buf, int len, int timeout_ms) {
	long long waited = 0;
	for (;;) {
		unsigned char r[REPORT];
		int n = 0;
		long long wait;
		pthread_mutex_lock(&lock);
		if (!usable(handle)) { pthread_mutex_unlock(&lock); return -1; }
		wait = ms_until(ready);
		if (wait <= 0) {
			while (n == 0 && pos < nsteps && ms_until(ready) <= 0) n = report_for(&steps[pos++], r);
			wait = ms_until(ready);
		}
		if (n > 0) n = copy_out(buf, len, r, n);
		pthread_mutex_unlock(&lock);
		if (n > 0) return n;
		if (waited >= timeout_ms) return 0;
		if (wait <= 0 || wait > timeout_ms - waited) wait = timeout_ms - waited;
		if (wait > 20) wait = 20;
		usleep((useconds_t)wait * 1000);
		waited += wait;
	}
}
