#ifndef CONF_BOARD_H
#define CONF_BOARD_H
#define LED0_ACTIVE_LEVEL 1
#endif
