#ifndef DELAY_H
#define DELAY_H
#include <conf_delay.h>
void delay_cycles(uint32_t n);
#endif
