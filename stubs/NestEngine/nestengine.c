/*
 * Stand-in for the native nesting engine (x64\RhinoNestKernel.dll), which cannot be had here.
 * Built by gcc into libnestengine.so from src/RhinoNestKernel.csproj and loaded under Mono through
 * the dllmap in src/RhinoNestKernel.dll.config.
 *
 * It nests the parts' bounding boxes on one sheet, bottom-left: the copies are taken by priority
 * (highest first), then by box area (largest first); each copy goes to the first free spot, in
 * each orientation the part allows, taking spots column by column from the left for the MinX
 * criterion and row by row from the bottom for the others. Spots lie on the sheet's usable sides
 * and just past the right sides and tops of the boxes already placed. Parts keep item_dist from
 * each other and sheet_dist from the sheet's edge. A copy that fits nowhere is not placed.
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

/* The placed box that a w x h box at (x, y) comes closer to than item_dist, or -1 when there is
   none. */
static int blocker(double x, double y, double w, double h, const box *placed, int count)
{
    const double eps = 1e-6;
    for (int i = 0; i < count; i++)
    {
        const box *p = &placed[i];
        if (x + w + item_dist > p->x0 + eps && p->x1 + item_dist > x + eps &&
            y + h + item_dist > p->y0 + eps && p->y1 + item_dist > y + eps)
            return i;
    }
    return -1;
}

static int compare_doubles(const void *a, const void *b)
{
    double p = *(const double *)a, q = *(const double *)b;
    return (p > q) - (p < q);
}

/* Sorts the values and drops repeats; returns how many are left. */
static int sort_unique(double *values, int count)
{
    qsort(values, count, sizeof *values, compare_doubles);
    int kept = 0;
    for (int i = 0; i < count; i++)
        if (kept == 0 || values[i] - values[kept - 1] > 1e-9)
            values[kept++] = values[i];
    return kept;
}

/* The first spot where a w x h box fits inside the usable sheet, in the criterion's order:
   columns from the left, each from the bottom, for MinX (0); otherwise rows from the bottom,
   each from the left. Spots pair a candidate abscissa (xs) with a candidate height (ys). */
static int first_fit(const double *xs, int nx, const double *ys, int ny, double w, double h,
                     const box *area, const box *placed, int count, double *fx, double *fy)
{
    const double eps = 1e-6;
    int by_x = criterion == 0;
    const double *outer = by_x ? xs : ys, *inner = by_x ? ys : xs;
    int outer_count = by_x ? nx : ny, inner_count = by_x ? ny : nx;
    double outer_end = by_x ? area->x1 - w : area->y1 - h, inner_end = by_x ? area->y1 - h : area->x1 - w;
    for (int i = 0; i < outer_count && outer[i] <= outer_end + eps; i++)
    {
        for (int j = 0; j < inner_count && inner[j] <= inner_end + eps; j++)
        {
            double x = by_x ? outer[i] : inner[j], y = by_x ? inner[j] : outer[i];
            int k = blocker(x, y, w, h, placed, count);
            if (k < 0)
            {
                *fx = x;
                *fy = y;
                return 1;
            }
            /* The spots before the far side of the blocking box are blocked by it as well. */
            double past = (by_x ? placed[k].y1 : placed[k].x1) + item_dist;
            while (j + 1 < inner_count && inner[j + 1] < past - eps)
                j++;
        }
    }
    return 0;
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
    double *xs = malloc((total + 1) * sizeof *xs);
    double *ys = malloc((total + 1) * sizeof *ys);
    char *failed = calloc(part_count, 1);
    if (!queue || !placed || !xs || !ys || !failed)
    {
        free(queue); free(placed); free(xs); free(ys); free(failed);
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
        int index = queue[q].part;
        const part_data *part = &parts[index];
        int found = 0;
        double best_x = 0, best_y = 0, best_angle = 0;
        box best_box = { 0, 0, 0, 0 };

        /* Placed boxes only ever take room, so a part that found none keeps finding none. */
        if (!failed[index])
        {
            /* Candidate sides: the usable sheet's left and bottom, and item_dist past the right
               side and the top of each placed box. */
            int nx = 0, ny = 0;
            xs[nx++] = area.x0;
            ys[ny++] = area.y0;
            for (int i = 0; i < *count; i++)
            {
                xs[nx++] = placed[i].x1 + item_dist;
                ys[ny++] = placed[i].y1 + item_dist;
            }
            nx = sort_unique(xs, nx);
            ny = sort_unique(ys, ny);

            double angles[2];
            int angle_count = allowed_angles(part->record.Orientation, angles);
            for (int a = 0; a < angle_count; a++)
            {
                box b = turned_box(part, angles[a]);
                double x, y;
                if (first_fit(xs, nx, ys, ny, b.x1 - b.x0, b.y1 - b.y0, &area, placed, *count, &x, &y) &&
                    (!found || better(x, y, best_x + best_box.x0, best_y + best_box.y0)))
                {
                    found = 1;
                    best_angle = angles[a];
                    best_box = b;
                    best_x = x - b.x0;
                    best_y = y - b.y0;
                }
            }
            failed[index] = !found;
        }

        if (found)
        {
            ResultKernel *r = &results[*count];
            r->item_ident = part->record.Id;
            r->sheet_ident = 1;
            r->x = (float)best_x;
            r->y = (float)best_y;
            r->angle = (float)best_angle;
            /* The box where the caller's float offsets put the part. */
            placed[*count].x0 = r->x + best_box.x0;
            placed[*count].y0 = r->y + best_box.y0;
            placed[*count].x1 = r->x + best_box.x1;
            placed[*count].y1 = r->y + best_box.y1;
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
    free(failed);
    return status;
}
