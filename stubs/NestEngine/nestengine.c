/*
 * Stand-in for the native nesting engine (x64\RhinoNestKernel.dll), which cannot be had here.
 * Built by gcc into libnestengine.so from src/RhinoNestKernel.csproj and loaded under Mono through
 * the dllmap in src/RhinoNestKernel.dll.config.
 *
 * It nests the parts' bounding boxes bottom-left on one sheet: the copies are taken by priority
 * (highest first), then by box area (largest first); each copy goes to the lowest free spot (the
 * leftmost for the MinX criterion) among the sheet's corner and the corners next to and above the
 * boxes already placed, in each orientation the part allows. Parts keep item_dist from each other
 * and sheet_dist from the sheet's edge. A copy that fits nowhere is not placed.
 */
#include <math.h>
#include <stdlib.h>
#include <string.h>

#define MAX_POINTS 999          /* the caller copies at most 999 x,y pairs into punts */

/* The records below must keep the layout of their managed counterparts (NestingInterop.cs,
   NestingEnums.cs). */
typedef struct
{
    int Id;
    int Copies;
    int Orientation;
    int Priority;
    int Criterion;
    int VertexCount;
    const double *punts;        /* 2000 doubles, valid during the SetObject call only */
} NestingObjectsWrapper;

/* A part as kept here: its record and a copy of its outline (VertexCount at most MAX_POINTS). */
typedef struct
{
    NestingObjectsWrapper record;
    double outline[2 * MAX_POINTS];
} part_data;

typedef struct
{
    int Id;
    int Kol;
    float PointMinX;
    float PointMinY;
    float PointMaxX;
    float PointMaxY;
} NestingSheetData;

typedef struct
{
    int item_ident;
    int sheet_ident;
    float x;
    float y;
    float angle;
} ResultKernel;

_Static_assert(sizeof(NestingSheetData) == 24, "sheet record layout");
_Static_assert(sizeof(ResultKernel) == 20, "result record layout");

typedef int (*progress_callback)(int param);

typedef struct
{
    double x0, y0, x1, y1;
} box;

/* One copy waiting to be placed. */
typedef struct
{
    int part;
    int priority;
    double area;
} copy_item;

static part_data *parts;
static int part_count;
static int part_capacity;
static NestingSheetData sheet;
static int has_sheet;
static float item_dist;
static float sheet_dist;
static int criterion;
static volatile int stop_requested;
static int crash_code;

void dllReset(void)
{
    free(parts);
    parts = NULL;
    part_count = part_capacity = 0;
    memset(&sheet, 0, sizeof sheet);
    has_sheet = 0;
    item_dist = sheet_dist = 0;
    criterion = 0;
    stop_requested = 0;
    crash_code = 0;
}

int stopandreset(void)
{
    stop_requested = 1;
    return 0;
}

void getcrashinfo(int *code)
{
    if (code)
        *code = crash_code;
}

void autocalc(int automatic)
{
    (void)automatic;            /* one placement pass either way */
}

void dllinit(float dist, float dist2, int limit, const char *tmppath)
{
    (void)limit;                /* a single variant is made */
    (void)tmppath;              /* no debug files are written */
    item_dist = dist > 0 ? dist : 0;
    sheet_dist = dist2 > 0 ? dist2 : 0;
}

void setsheet(NestingSheetData data)
{
    sheet = data;
    has_sheet = 1;
}

void CleanObjects(void)
{
    part_count = 0;
}

void SetObject(NestingObjectsWrapper part, int index)
{
    if (index < 0)
        return;
    if (index >= part_capacity)
    {
        int capacity = part_capacity ? part_capacity : 8;
        while (capacity <= index)
            capacity *= 2;
        part_data *grown = realloc(parts, capacity * sizeof *parts);
        if (!grown)
        {
            crash_code = 1;
            return;
        }
        memset(grown + part_capacity, 0, (capacity - part_capacity) * sizeof *parts);
        parts = grown;
        part_capacity = capacity;
    }
    part_data *kept = &parts[index];
    kept->record = part;
    kept->record.punts = NULL;
    if (part.VertexCount > MAX_POINTS)
        kept->record.VertexCount = MAX_POINTS;
    if (part.VertexCount < 0 || !part.punts)
        kept->record.VertexCount = 0;
    if (kept->record.VertexCount > 0)
        memcpy(kept->outline, part.punts, 2 * kept->record.VertexCount * sizeof(double));
    if (index >= part_count)
        part_count = index + 1;
}

void SetCriterion(int method, int inerregion)
{
    (void)inerregion;
    criterion = method;
}

/* The turns (radians) a part may take. Only a quarter turn changes its bounding box, so a part
   whose choices include 90 degrees ("+90 -90" = 2, and the steps of 90, 45, 30, 15 and 5 degrees:
   3, 7, 11, 23, 71) is tried both ways; any other (Fixed, Mirror, 60) keeps its angle. */
static int allowed_angles(int orientation, double *angles)
{
    angles[0] = 0;
    switch (orientation)
    {
    case 2: case 3: case 7: case 11: case 23: case 71:
        angles[1] = M_PI / 2;
        return 2;
    default:
        return 1;
    }
}

/* The bounding box of the part's outline turned by angle about the origin. */
static box turned_box(const part_data *part, double angle)
{
    double c = cos(angle), s = sin(angle);
    int n = part->record.VertexCount;
    box b = { HUGE_VAL, HUGE_VAL, -HUGE_VAL, -HUGE_VAL };
    for (int i = 0; i < n; i++)
    {
        double px = part->outline[2 * i], py = part->outline[2 * i + 1];
        double x = c * px - s * py, y = s * px + c * py;
        if (x < b.x0) b.x0 = x;
        if (y < b.y0) b.y0 = y;
        if (x > b.x1) b.x1 = x;
        if (y > b.y1) b.y1 = y;
    }
    return b;
}

static int compare_copies(const void *a, const void *b)
{
    const copy_item *p = a, *q = b;
    if (p->priority != q->priority)
        return q->priority - p->priority;
    if (p->area != q->area)
        return q->area > p->area ? 1 : -1;
    return p->part - q->part;
}

/* True when a w x h box at (x, y) lies inside the usable sheet and keeps item_dist from every
   placed box. */
static int fits(double x, double y, double w, double h, const box *area, const box *placed, int count)
{
    const double eps = 1e-6;
    if (x < area->x0 - eps || y < area->y0 - eps || x + w > area->x1 + eps || y + h > area->y1 + eps)
        return 0;
    for (int i = 0; i < count; i++)
    {
        const box *p = &placed[i];
        if (x + w + item_dist > p->x0 + eps && p->x1 + item_dist > x + eps &&
            y + h + item_dist > p->y0 + eps && p->y1 + item_dist > y + eps)
            return 0;
    }
    return 1;
}

/* Whether (x, y) is a better spot than (bx, by): lower then further left, or for the MinX
   criterion (0) further left then lower. */
static int better(double x, double y, double bx, double by)
{
    if (criterion == 0)
        return x < bx || (x == bx && y < by);
    return y < by || (y == by && x < bx);
}

int allocation(ResultKernel *results, int *count, double precision, int timeout, progress_callback procedure)
{
    (void)precision;
    (void)timeout;
    *count = 0;
    stop_requested = 0;
    if (!has_sheet || !results)
    {
        crash_code = 2;
        return -1;
    }

    box area = {
        fmin(sheet.PointMinX, sheet.PointMaxX) + sheet_dist, fmin(sheet.PointMinY, sheet.PointMaxY) + sheet_dist,
        fmax(sheet.PointMinX, sheet.PointMaxX) - sheet_dist, fmax(sheet.PointMinY, sheet.PointMaxY) - sheet_dist
    };

    int total = 0;
    for (int i = 0; i < part_count; i++)
        if (parts[i].record.Copies > 0 && parts[i].record.VertexCount > 0)
            total += parts[i].record.Copies;
    if (total == 0)
        return 0;

    copy_item *queue = malloc(total * sizeof *queue);
    box *placed = malloc(total * sizeof *placed);
    double *xs = malloc((2 * total + 1) * sizeof *xs);
    double *ys = malloc((2 * total + 1) * sizeof *ys);
    if (!queue || !placed || !xs || !ys)
    {
        free(queue); free(placed); free(xs); free(ys);
        crash_code = 1;
        return -1;
    }

    int n = 0;
    for (int i = 0; i < part_count; i++)
    {
        if (parts[i].record.Copies <= 0 || parts[i].record.VertexCount <= 0)
            continue;
        box b = turned_box(&parts[i], 0);
        for (int c = 0; c < parts[i].record.Copies; c++)
        {
            queue[n].part = i;
            queue[n].priority = parts[i].record.Priority;
            queue[n].area = (b.x1 - b.x0) * (b.y1 - b.y0);
            n++;
        }
    }
    qsort(queue, n, sizeof *queue, compare_copies);

    int status = 0;
    for (int q = 0; q < n && !stop_requested; q++)
    {
        const part_data *part = &parts[queue[q].part];

        /* Candidate spots: the usable sheet's corner and, for each placed box, the spots to its
           right and above it, at every height/abscissa seen. */
        int spots = 0;
        xs[spots] = area.x0;
        ys[spots++] = area.y0;
        for (int i = 0; i < *count; i++)
        {
            xs[spots] = placed[i].x1 + item_dist;
            ys[spots++] = placed[i].y0;
            xs[spots] = placed[i].x0;
            ys[spots++] = placed[i].y1 + item_dist;
        }

        double angles[2];
        int angle_count = allowed_angles(part->record.Orientation, angles);
        int found = 0;
        double best_x = 0, best_y = 0, best_angle = 0;
        box best_box = { 0, 0, 0, 0 };
        for (int a = 0; a < angle_count; a++)
        {
            box b = turned_box(part, angles[a]);
            double w = b.x1 - b.x0, h = b.y1 - b.y0;
            for (int i = 0; i < spots; i++)
                for (int j = 0; j < spots; j++)
                {
                    /* Pairing every abscissa with every height also finds the corners left open
                       between two placed boxes. */
                    double x = xs[i], y = ys[j];
                    if ((!found || better(x, y, best_x + best_box.x0, best_y + best_box.y0)) &&
                        fits(x, y, w, h, &area, placed, *count))
                    {
                        found = 1;
                        best_angle = angles[a];
                        best_box = b;
                        best_x = x - b.x0;
                        best_y = y - b.y0;
                    }
                }
        }

        if (found)
        {
            ResultKernel *r = &results[*count];
            r->item_ident = part->record.Id;
            r->sheet_ident = 1;
            r->x = (float)best_x;
            r->y = (float)best_y;
            r->angle = (float)best_angle;
            placed[*count].x0 = best_x + best_box.x0;
            placed[*count].y0 = best_y + best_box.y0;
            placed[*count].x1 = best_x + best_box.x1;
            placed[*count].y1 = best_y + best_box.y1;
            (*count)++;
        }

        if (procedure && procedure(q + 1) != 0)
        {
            status = 1;
            break;
        }
    }
    if (stop_requested)
        status = 1;

    free(queue);
    free(placed);
    free(xs);
    free(ys);
    return status;
}
