/* Stands in for the Live2D Cubism Core native library (Live2DCubismCore), whose C API src/ calls through
 * DllImport (IdolCoreModel, IdolMeshController, IdolRenderer, IdolPart, IdolParameter). No moc3 reader can be
 * had here and model art is blank: a moc revives as a moc that describes no parameters, parts or drawables,
 * and a model made from it holds those (empty) arrays in place, as the Core's models do. Built by
 * Plugins.csproj into the output as libLive2DCubismCore.so. */
#include <stddef.h>
#include <stdint.h>

typedef struct { float x, y; } csmVector2;

typedef struct {
    const void *moc;
    int count;              /* parameters, parts and drawables the moc describes: none */
    float values[1];
    const char *ids[1];
    int ints[1];
    unsigned char flags[1];
    csmVector2 *vectors[1];
    int *intLists[1];
    unsigned short *indexLists[1];
} csmModel;

void *csmReviveMocInPlace(void *address, unsigned int size) { (void)size; return address; }
unsigned int csmGetSizeofModel(const void *moc) { (void)moc; return sizeof(csmModel); }

void *csmInitializeModelInPlace(const void *moc, void *address, unsigned int size)
{
    csmModel *model = (csmModel *)address;
    if (model == NULL || size < sizeof(csmModel)) {
        return NULL;
    }
    model->moc = moc;
    model->count = 0;
    return model;
}

void csmUpdateModel(csmModel *model) { (void)model; }
void csmResetDrawableDynamicFlags(csmModel *model) { (void)model; }

int csmGetParameterCount(csmModel *model) { return model->count; }
const char **csmGetParameterIds(csmModel *model) { return model->ids; }
float *csmGetParameterValues(csmModel *model) { return model->values; }
float *csmGetParameterDefaultValues(csmModel *model) { return model->values; }

int csmGetPartCount(csmModel *model) { return model->count; }
const char **csmGetPartIds(csmModel *model) { return model->ids; }
float *csmGetPartOpacities(csmModel *model) { return model->values; }

int csmGetDrawableCount(csmModel *model) { return model->count; }
const char **csmGetDrawableIds(csmModel *model) { return model->ids; }
unsigned char *csmGetDrawableDynamicFlags(csmModel *model) { return model->flags; }
float *csmGetDrawableOpacities(csmModel *model) { return model->values; }
int *csmGetDrawableRenderOrders(csmModel *model) { return model->ints; }
int *csmGetDrawableVertexCounts(csmModel *model) { return model->ints; }
csmVector2 **csmGetDrawableVertexPositions(csmModel *model) { return model->vectors; }
csmVector2 **csmGetDrawableVertexUvs(csmModel *model) { return model->vectors; }
int *csmGetDrawableIndexCounts(csmModel *model) { return model->ints; }
unsigned short **csmGetDrawableIndices(csmModel *model) { return model->indexLists; }
int *csmGetDrawableMaskCounts(csmModel *model) { return model->ints; }
int **csmGetDrawableMasks(csmModel *model) { return model->intLists; }
