/*
 * Stand-in for the native Windows converter libtiff-3.7.1--libbsb-0.0.7.dll, which no
 * registry serves. Built as libtiff-3.7.1--libbsb-0.0.7.so against Debian's libtiff, it
 * exports the one call BSBFile.CreateKapFile makes:
 *
 *   int tif2bsb(const char *headerKapFile, const char *tifFile, const char *kapFile)
 *
 * It writes kapFile as a BSB chart: the header text of headerKapFile, the palette as RGB/
 * records and IFM/, then the run-length coded raster rows and the row index table. An image
 * of at most 127 colours keeps its exact colours; one with more is reduced to at most 127.
 * Returns 0 when the file is written, 1 when the header can't be read, 2 when the TIFF
 * can't be read and 3 when the output can't be written.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <tiffio.h>

#define MAXCOLOR 127

/* Finds or adds the colour key in the palette; returns its index from 0, or -1 when full. */
static int find_color(unsigned int *keys, int *count, unsigned int key)
{
    int i;
    for (i = 0; i < *count; i++)
        if (keys[i] == key) return i;
    if (*count == MAXCOLOR) return -1;
    keys[*count] = key;
    return (*count)++;
}

/* Maps every pixel to a palette index from 1, dropping low bits of each channel until the
 * image has at most MAXCOLOR colours; each palette colour is the mean of its pixels. */
static int build_palette(const uint32_t *raster, size_t npix, unsigned char *index,
                         unsigned char palette[MAXCOLOR][3])
{
    unsigned int keys[MAXCOLOR];
    double sum[MAXCOLOR][3];
    size_t used[MAXCOLOR];
    int shift, count = 0, c, k;
    size_t p;

    for (shift = 0; shift < 8; shift++)
    {
        int last = -1;
        unsigned int lastKey = 0;
        count = 0;
        for (p = 0; p < npix; p++)
        {
            uint32_t px = raster[p];
            unsigned int key = ((TIFFGetR(px) >> shift) << 16) | ((TIFFGetG(px) >> shift) << 8)
                | (TIFFGetB(px) >> shift);
            if (last < 0 || key != lastKey)
            {
                last = find_color(keys, &count, key);
                lastKey = key;
                if (last < 0) break;
            }
            index[p] = (unsigned char)(last + 1);
        }
        if (p == npix) break;
    }

    memset(sum, 0, sizeof(sum));
    memset(used, 0, sizeof(used));
    for (p = 0; p < npix; p++)
    {
        c = index[p] - 1;
        sum[c][0] += TIFFGetR(raster[p]);
        sum[c][1] += TIFFGetG(raster[p]);
        sum[c][2] += TIFFGetB(raster[p]);
        used[c]++;
    }
    for (c = 0; c < count; c++)
        for (k = 0; k < 3; k++)
            palette[c][k] = (unsigned char)(sum[c][k] / used[c] + 0.5);
    return count;
}

/* Writes the 7-bit groups top..0 of value, high bit set on all but the last. */
static void put_groups(FILE *out, unsigned long value, int top)
{
    int g;
    for (g = top; g >= 0; g--)
        fputc((int)(((value >> (7 * g)) & 0x7f) | (g > 0 ? 0x80 : 0)), out);
}

/* Writes value as 7-bit groups, most significant first. */
static void put_varint(FILE *out, unsigned long value)
{
    int groups = 0;
    while ((value >> (7 * (groups + 1))) != 0) groups++;
    put_groups(out, value, groups);
}

/* Writes one run: colour in the top bits of the first byte, then the run length minus 1. */
static void put_run(FILE *out, int color, int bits, unsigned long length)
{
    unsigned long value = length - 1;
    int mask = (1 << (7 - bits)) - 1;
    int extra = 0;
    while ((value >> (7 * extra)) > (unsigned long)mask) extra++;
    fputc((color << (7 - bits)) | (int)(value >> (7 * extra)) | (extra > 0 ? 0x80 : 0), out);
    put_groups(out, value, extra - 1);
}

static void put_uint32(FILE *out, unsigned long value)
{
    fputc((int)((value >> 24) & 0xff), out);
    fputc((int)((value >> 16) & 0xff), out);
    fputc((int)((value >> 8) & 0xff), out);
    fputc((int)(value & 0xff), out);
}

int tif2bsb(const char *headerKapFile, const char *tifFile, const char *kapFile)
{
    FILE *header, *out;
    TIFF *tif;
    uint32_t width, height, x, y;
    uint32_t *raster;
    unsigned char *index;
    unsigned char palette[MAXCOLOR][3];
    unsigned long *rowStart;
    int colors, bits, c, ch, lastChar = '\n';

    header = fopen(headerKapFile, "rb");
    if (header == NULL) return 1;

    TIFFSetWarningHandler(NULL);
    tif = TIFFOpen(tifFile, "r");
    if (tif == NULL) { fclose(header); return 2; }
    TIFFGetField(tif, TIFFTAG_IMAGEWIDTH, &width);
    TIFFGetField(tif, TIFFTAG_IMAGELENGTH, &height);
    raster = (uint32_t *)_TIFFmalloc((tmsize_t)width * height * sizeof(uint32_t));
    if (raster == NULL || !TIFFReadRGBAImageOriented(tif, width, height, raster, ORIENTATION_TOPLEFT, 0))
    {
        if (raster != NULL) _TIFFfree(raster);
        TIFFClose(tif);
        fclose(header);
        return 2;
    }
    TIFFClose(tif);

    index = (unsigned char *)malloc((size_t)width * height);
    rowStart = (unsigned long *)malloc(height * sizeof(unsigned long));
    colors = build_palette(raster, (size_t)width * height, index, palette);
    _TIFFfree(raster);
    for (bits = 1; (1 << bits) <= colors; bits++);

    out = fopen(kapFile, "wb");
    if (out == NULL) { free(index); free(rowStart); fclose(header); return 3; }

    while ((ch = fgetc(header)) != EOF) { fputc(ch, out); lastChar = ch; }
    fclose(header);
    if (lastChar != '\n') fputs("\r\n", out);
    for (c = 0; c < colors; c++)
        fprintf(out, "RGB/%d,%d,%d,%d\r\n", c + 1, palette[c][0], palette[c][1], palette[c][2]);
    fprintf(out, "IFM/%d\r\n", bits);
    fputc(0x1a, out);
    fputc(0x00, out);
    fputc(bits, out);

    for (y = 0; y < height; y++)
    {
        const unsigned char *row = index + (size_t)y * width;
        rowStart[y] = (unsigned long)ftell(out);
        put_varint(out, y + 1);
        for (x = 0; x < width;)
        {
            uint32_t end = x + 1;
            while (end < width && row[end] == row[x]) end++;
            put_run(out, row[x], bits, end - x);
            x = end;
        }
        fputc(0x00, out);
    }

    {
        unsigned long tableStart = (unsigned long)ftell(out);
        for (y = 0; y < height; y++) put_uint32(out, rowStart[y]);
        put_uint32(out, tableStart);
    }
    free(index);
    free(rowStart);
    return fclose(out) == 0 ? 0 : 3;
}
