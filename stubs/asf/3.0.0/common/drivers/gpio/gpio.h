#ifndef GPIO_H
#define GPIO_H
#include <compiler.h>
void gpio_set_pin_high(uint8_t pin);
#endif
