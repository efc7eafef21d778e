/* Stands in for the Live2D Cubism Core native library (Live2DCubismCore): the csm* C API that the project calls
   through its own P/Invokes (IdolCoreModel, IdolParameter, IdolPart, IdolDrawable, IdolMeshController, ...).
   The moc3 format is not to be had and art is blank here, so a revived moc holds no parameters, parts or
   drawables; the moc and the model live in the memory the caller gives them, as in the real core, and calls on
   no moc or model answer as the real core does (NULL, 0 or -1). Built by Plugins.csproj with the C compiler. */
#include <stddef.h>
#include <stdint.h>

typedef struct { uint32_t size; } csmMoc;
typedef struct { const csmMoc *moc; } csmModel;

static float noFloats[1];
static int noInts[1];
static unsigned char noFlags[1];
static const void *noPointers[1];

csmMoc *csmReviveMocInPlace(void *address, unsigned int size)
{
    if (address == NULL || ((uintptr_t)address % 64) != 0) return NULL;
    return (csmMoc *)address;
}

unsigned int csmGetSizeofModel(const csmMoc *moc) { return moc == NULL ? 0 : (unsigned int)sizeof(csmModel); }

csmModel *csmInitializeModelInPlace(const csmMoc *moc, void *address, unsigned int size)
{
    if (moc == NULL || address == NULL || size < sizeof(csmModel) || ((uintptr_t)address % 16) != 0) return NULL;
    csmModel *model = (csmModel *)address;
    model->moc = moc;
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

int csmGetDrawableCount(const csmModel *model) { return model == NULL ? -1 : 0; }
const char **csmGetDrawableIds(const csmModel *model) { return model == NULL ? NULL : (const char **)noPointers; }
const unsigned char *csmGetDrawableDynamicFlags(const csmModel *model) { return model == NULL ? NULL : noFlags; }
const float *csmGetDrawableOpacities(const csmModel *model) { return model == NULL ? NULL : noFloats; }
const int *csmGetDrawableRenderOrders(const csmModel *model) { return model == NULL ? NULL : noInts; }
const int *csmGetDrawableVertexCounts(const csmModel *model) { return model == NULL ? NULL : noInts; }
const void **csmGetDrawableVertexPositions(const csmModel *model) { return model == NULL ? NULL : noPointers; }
const void **csmGetDrawableVertexUvs(const csmModel *model) { return model == NULL ? NULL : noPointers; }
const int *csmGetDrawableIndexCounts(const csmModel *model) { return model == NULL ? NULL : noInts; }
const void **csmGetDrawableIndices(const csmModel *model) { return model == NULL ? NULL : noPointers; }
const int *csmGetDrawableMaskCounts(const csmModel *model) { return model == NULL ? NULL : noInts; }
const void **csmGetDrawableMasks(const csmModel *model) { return model == NULL ? NULL : noPointers; }
