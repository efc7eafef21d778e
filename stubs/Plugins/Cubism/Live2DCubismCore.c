/* Stands in for the Live2D Cubism Core native library (Live2DCubismCore): the csm* C API that the project calls
   through its own P/Invokes (IdolCoreModel, IdolParameter, IdolPart, IdolDrawable, IdolMeshController, ...).
   The moc3 format is not to be had and art is blank here, so a moc is the stand-in's own: a 4-byte header, then a
   text line a drawable, "ID X0 Y0 X1 Y1", a rectangle in model units (two triangles, fixed: nothing deforms it);
   a blank moc (shorter than its header) revives as a model without drawables. No moc holds parameters or parts.
   The moc and the model live in the memory the caller gives them, as in the real core (revived in place: the
   header becomes the moc's size), and calls on no moc or model answer as the real core does (NULL, 0 or -1).
   Built by Plugins.csproj with the C compiler. */
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define MAX_DRAWABLES 32

typedef struct { uint32_t size; } csmMoc;
typedef struct
{
    const csmMoc *moc;
    int count;
    char names[MAX_DRAWABLES][64];
    const char *ids[MAX_DRAWABLES];
    float positions[MAX_DRAWABLES][8];
    const void *positionPointers[MAX_DRAWABLES];
    float uvs[MAX_DRAWABLES][8];
    const void *uvPointers[MAX_DRAWABLES];
    unsigned short indices[MAX_DRAWABLES][6];
    const void *indexPointers[MAX_DRAWABLES];
    const void *maskPointers[MAX_DRAWABLES];
    int vertexCounts[MAX_DRAWABLES];
    int indexCounts[MAX_DRAWABLES];
    int maskCounts[MAX_DRAWABLES];
    unsigned char flags[MAX_DRAWABLES];
    float opacities[MAX_DRAWABLES];
    int renderOrders[MAX_DRAWABLES];
} csmModel;

static csmMoc blankMoc;

static float noFloats[1];
static int noInts[1];
static const void *noPointers[1];

csmMoc *csmReviveMocInPlace(void *address, unsigned int size)
{
    if (address == NULL || ((uintptr_t)address % 64) != 0) return NULL;
    if (size < sizeof(csmMoc)) return &blankMoc;
    ((csmMoc *)address)->size = size;
    return (csmMoc *)address;
}

/* The moc's drawables, a line each after its header, into the model. */
static void ReadDrawables(csmModel *model)
{
    const char *text = (const char *)(model->moc + 1);
    const char *end = (const char *)model->moc + model->moc->size;
    static const unsigned short quad[6] = { 0, 1, 2, 0, 2, 3 };
    model->count = 0;
    while (text < end && model->count < MAX_DRAWABLES)
    {
        char line[160];
        size_t length = 0;
        while (text + length < end && text[length] != '\n' && length < sizeof(line) - 1) length++;
        memcpy(line, text, length);
        line[length] = 0;
        text += length + 1;
        int i = model->count;
        float x0, y0, x1, y1;
        if (sscanf(line, "%63s %f %f %f %f", model->names[i], &x0, &y0, &x1, &y1) != 5) continue;
        float corners[8] = { x0, y0, x1, y0, x1, y1, x0, y1 };
        float uvs[8] = { 0, 0, 1, 0, 1, 1, 0, 1 };
        memcpy(model->positions[i], corners, sizeof(corners));
        memcpy(model->uvs[i], uvs, sizeof(uvs));
        memcpy(model->indices[i], quad, sizeof(quad));
        model->ids[i] = model->names[i];
        model->positionPointers[i] = model->positions[i];
        model->uvPointers[i] = model->uvs[i];
        model->indexPointers[i] = model->indices[i];
        model->maskPointers[i] = noInts;
        model->vertexCounts[i] = 4;
        model->indexCounts[i] = 6;
        model->maskCounts[i] = 0;
        model->flags[i] = 1; /* visible */
        model->opacities[i] = 1;
        model->renderOrders[i] = i;
        model->count++;
    }
}

unsigned int csmGetSizeofModel(const csmMoc *moc) { return moc == NULL ? 0 : (unsigned int)sizeof(csmModel); }

csmModel *csmInitializeModelInPlace(const csmMoc *moc, void *address, unsigned int size)
{
    if (moc == NULL || address == NULL || size < sizeof(csmModel) || ((uintptr_t)address % 16) != 0) return NULL;
    csmModel *model = (csmModel *)address;
    model->moc = moc;
    ReadDrawables(model);
    return model;
}

void csmUpdateModel(csmModel *model) { (void)model; }
void csmResetDrawableDynamicFlags(csmModel *model) { (void)model; }

int csmGetParameterCount(const csmModel *model) { return model == NULL ? -1 : 0; }
const char **csmGetParameterIds(const csmModel *model) { return model == NULL ? NULL : (const char **)noPointers; }
float *csmGetParameterValues(csmModel *model) { return model == NULL ? NULL : noFloats; }
const float *csmGetParameterDefaultValues(const csmModel *model) { return model == NULL ? NULL : noFloats; }

int csmGetPartCount(const csmModel *model) { return model == NULL ? -1 : 0; }
const char **csmGetPartIds(const csmModel *model) { return model == NULL ? NULL : (const char **)noPointers; }
float *csmGetPartOpacities(csmModel *model) { return model == NULL ? NULL : noFloats; }

int csmGetDrawableCount(const csmModel *model) { return model == NULL ? -1 : model->count; }
const char **csmGetDrawableIds(const csmModel *model) { return model == NULL ? NULL : (const char **)model->ids; }
const unsigned char *csmGetDrawableDynamicFlags(const csmModel *model) { return model == NULL ? NULL : model->flags; }
const float *csmGetDrawableOpacities(const csmModel *model) { return model == NULL ? NULL : model->opacities; }
const int *csmGetDrawableRenderOrders(const csmModel *model) { return model == NULL ? NULL : model->renderOrders; }
const int *csmGetDrawableVertexCounts(const csmModel *model) { return model == NULL ? NULL : model->vertexCounts; }
const void **csmGetDrawableVertexPositions(const csmModel *model) { return model == NULL ? NULL : (const void **)model->positionPointers; }
const void **csmGetDrawableVertexUvs(const csmModel *model) { return model == NULL ? NULL : (const void **)model->uvPointers; }
const int *csmGetDrawableIndexCounts(const csmModel *model) { return model == NULL ? NULL : model->indexCounts; }
const void **csmGetDrawableIndices(const csmModel *model) { return model == NULL ? NULL : (const void **)model->indexPointers; }
const int *csmGetDrawableMaskCounts(const csmModel *model) { return model == NULL ? NULL : model->maskCounts; }
const void **csmGetDrawableMasks(const csmModel *model) { return model == NULL ? NULL : (const void **)model->maskPointers; }
