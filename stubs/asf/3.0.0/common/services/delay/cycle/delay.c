#include "delay.h"

void delay_cycles(uint32_t n)
{
	while (n--) {
	}
}
