#ifndef CONF_DELAY_H
#define CONF_DELAY_H
#define DELAY_CYCLES_PER_MS 8000
#endif
