/*
 * Stand-in for the Rockey4ND dongle's native library (Rockey4ND.dll on Windows; built here as
 * libRockey4ND.so). There is no dongle: every call answers 1, "rockey not found".
 */
unsigned short Rockey(unsigned short function, unsigned short *handle, unsigned int *lp1, unsigned int *lp2,
                      unsigned short *p1, unsigned short *p2, unsigned short *p3, unsigned short *p4,
                      unsigned char *buffer)
{
    return 1;
}
