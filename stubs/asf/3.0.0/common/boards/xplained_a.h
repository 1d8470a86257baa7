#ifndef XPLAINED_A_H
#define XPLAINED_A_H
#define LED0 5
#endif
