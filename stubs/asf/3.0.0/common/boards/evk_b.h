#ifndef EVK_B_H
#define EVK_B_H
#define LED0 59
#endif
