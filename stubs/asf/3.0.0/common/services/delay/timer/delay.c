#include "delay.h"

void delay_cycles(uint32_t n)
{
	delay_timer_wait(n);
}
