/*
 * Auto generated Run-Time-Environment Component Configuration File
 *      *** Do not modify ! ***
 *
 * Project: '$PROJECT_NAME$'
 * Target:  '$PROJECT_DEVICE_NAME$'
 */

#ifndef RTE_COMPONENTS_H
#define RTE_COMPONENTS_H

$RTE_CONTENTS$

#endif /* RTE_COMPONENTS_H */
