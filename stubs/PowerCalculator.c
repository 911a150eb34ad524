/*
 * Stand-in, not part of the product: a plain replacement for the maker's PowerCalculator.dll, whose
 * model is not to be had. It keeps the table that SetTable is given (the numbers of a calibration
 * table in order) and computes both directions from it with one model:
 *     power = rpm * DA * scale / (1023 * 100)
 * where scale is the table's fourth number (the second of its four 2-byte values, 600 W in the
 * tool's "<default>" table): full PWM (DA 1023) at 100 rpm gives that power. PowerRpmToDA is the
 * inverse of RpmDAToPower; rpm 0 gives DA 0. Without a table both answer -1.
 */
#include <string.h>

#define MAX_VALUES 512

static int table[MAX_VALUES];
static int table_count;

static double scale(void)
{
    return table_count > 3 ? table[3] : 0.0;
}

int SetTable(int count, const int *values)
{
    table_count = count < MAX_VALUES ? count : MAX_VALUES;
    memcpy(table, values, table_count * sizeof(int));
    return table_count;
}

int PowerRpmToDA(int power, int rpm)
{
    if (scale() <= 0)
        return -1;
    if (rpm == 0)
        return 0;
    double da = power * 1023.0 * 100.0 / (rpm * scale());
    return (int)(da < 0 ? da - 0.5 : da + 0.5);
}

int RpmDAToPower(int rpm, int DA)
{
    if (scale() <= 0)
        return -1;
    double power = rpm * (double)DA * scale() / (1023.0 * 100.0);
    return (int)(power < 0 ? power - 0.5 : power + 0.5);
}
