#include "gpio.h"

void gpio_set_pin_high(uint8_t pin)
{
	AVR32_GPIO.port[pin >> 5].ovrs = 1 << (pin & 0x1F);
}
