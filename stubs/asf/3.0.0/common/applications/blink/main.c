#include <asf.h>

int main(void)
{
	for (;;) {
		gpio_set_pin_high(LED0);
		delay_cycles(4000000);
	}
}
