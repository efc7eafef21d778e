/* Stands in for the Live2D Cubism Core native library (libLive2DCubismCore), called through DllImport by
 * src/Scripts/Extends (IdolCoreModel, IdolParameter, IdolPart, IdolDrawable, IdolMeshController, IdolRenderer).
 * Art is blank here: a moc is revived as a model with no parameters, no parts and no drawables, so every count
 * is 0 and every array is empty. Only the functions src/ calls. Built by Plugins.csproj with the C compiler. */
#include <stddef.h>

static float no_floats[1];
static int no_ints[1];
static unsigned char no_bytes[1];
static const char *no_ids[1];
static void *no_pointers[1];

/* The model's memory holds nothing but this mark, so that a model is told from a stray pointer. */
#define MODEL_SIZE 16

void *csmReviveMocInPlace(void *address, unsigned int size) { (void)size; return address; }
unsigned int csmGetSizeofModel(const void *moc) { return moc == NULL ? 0 : MODEL_SIZE; }
void *csmInitializeModelInPlace(const void *moc, void *address, unsigned int size)
{
    return moc == NULL || address == NULL || size < MODEL_SIZE ? NULL : address;
}
void csmUpdateModel(void *model) { (void)model; }
void csmResetDrawableDynamicFlags(void *model) { (void)model; }

int csmGetParameterCount(const void *model) { (void)model; return 0; }
const char **csmGetParameterIds(const void *model) { (void)model; return no_ids; }
float *csmGetParameterDefaultValues(const void *model) { (void)model; return no_floats; }
float *csmGetParameterValues(void *model) { (void)model; return no_floats; }

int csmGetPartCount(const void *model) { (void)model; return 0; }
const char **csmGetPartIds(const void *model) { (void)model; return no_ids; }
float *csmGetPartOpacities(void *model) { (void)model; return no_floats; }

int csmGetDrawableCount(const void *model) { (void)model; return 0; }
const char **csmGetDrawableIds(const void *model) { (void)model; return no_ids; }
unsigned char *csmGetDrawableDynamicFlags(const void *model) { (void)model; return no_bytes; }
float *csmGetDrawableOpacities(const void *model) { (void)model; return no_floats; }
int *csmGetDrawableRenderOrders(const void *model) { (void)model; return no_ints; }
int *csmGetDrawableVertexCounts(const void *model) { (void)model; return no_ints; }
void **csmGetDrawableVertexPositions(const void *model) { (void)model; return no_pointers; }
void **csmGetDrawableVertexUvs(const void *model) { (void)model; return no_pointers; }
int *csmGetDrawableIndexCounts(const void *model) { (void)model; return no_ints; }
void **csmGetDrawableIndices(const void *model) { (void)model; return no_pointers; }
int *csmGetDrawableMaskCounts(const void *model) { (void)model; return no_ints; }
void **csmGetDrawableMasks(const void *model) { (void)model; return no_pointers; }
