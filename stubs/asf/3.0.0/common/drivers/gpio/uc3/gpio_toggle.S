	.global gpio_toggle
gpio_toggle:
	retal r12
