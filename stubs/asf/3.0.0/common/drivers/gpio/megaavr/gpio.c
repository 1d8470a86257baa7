#include "gpio.h"

void gpio_set_pin_high(uint8_t pin)
{
	PORTB |= (1 << pin);
}
