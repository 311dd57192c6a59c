.=MM01
body: SkinnedMeshRenderer(sharedMaterials=body;shoes)
