.=Effect400: MeshFilter, MeshRenderer(sharedMaterials=Effect400)
